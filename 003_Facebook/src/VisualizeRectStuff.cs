/*
 * Copies this RectTransform's rect, size, anchors and position into public fields every frame,
 * even in edit mode, for viewing in the Inspector.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
[ExecuteInEditMode]
public class VisualizeRectStuff : MonoBehaviour {

    public Rect rect;
    public Vector2 sizeDelta;
    public Vector2 anchorMin;
    public Vector2 anchorMax;
    public Vector2 anchoredPosition;
    private RectTransform thisTrans;

	void Start () {
        thisTrans = GetComponent<RectTransform>();
	}
	
	// Update is called once per frame
	void Update () {
        // These fields are overwritten every frame, so editing them changes nothing.
        rect = thisTrans.rect;
        sizeDelta = thisTrans.sizeDelta;
        anchorMin = thisTrans.anchorMin;
        anchorMax = thisTrans.anchorMax;
        anchoredPosition = thisTrans.anchoredPosition; 
    }
}
