/*
 * Each frame copies this object's ScrollRect normalized position, and its horizontal and vertical
 * parts, into public fields for viewing in the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class VisualizeScrollRect : MonoBehaviour {
    public Vector2 normalized;
    public float h;
    public float v;
    ScrollRect scrollRect;

	// Use this for initialization
	void Start () {
        scrollRect = GetComponent<ScrollRect>();
	}
	
	// Update is called once per frame
	void Update () {
        normalized = scrollRect.normalizedPosition;
        h = scrollRect.horizontalNormalizedPosition; 
        v = scrollRect.verticalNormalizedPosition;
	}
}
