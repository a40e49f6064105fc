/*
 * Copies target's activeInHierarchy onto this object each frame.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Simple utility to hide an object if other object is hidden
/// </summary>
public class VisibleIfTargetEnabled : MonoBehaviour {
    public GameObject target;
    private RectTransform thisRect;
	// Use this for initialization
	void Start () {
        thisRect = GetComponent<RectTransform>();
	}
	
	// Update is called once per frame
	void Update () {
        // Once this object hides itself, its Update stops running, so it won't show again when
        // target does.
        gameObject.SetActive(target.activeInHierarchy);
    }
}
