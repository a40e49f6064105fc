/*
 * Hides this object each frame while target is not activeInHierarchy.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Simple utility to hide an object if other object is hidden
/// </summary>
public class VisibleIfTargetEnabled : MonoBehaviour {
    public GameObject target;
    private RectTransform thisRect;
    private Vector3 shownScale;
	// Use this for initialization
	void Start () {
        thisRect = GetComponent<RectTransform>();
        shownScale = transform.localScale;
	}
	
	// Update is called once per frame
	void Update () {
        // Hide by scaling to zero rather than deactivating, so Update keeps running and the
        // object shows again when target does.
        transform.localScale = target.activeInHierarchy ? shownScale : Vector3.zero;
    }
}
