/*
 * Works in the editor as well as in play mode. Resize runs once at start, and again every frame
 * while AutoResize is set.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ScaleToFitOtherCanvas : MonoBehaviour {
	public RectTransform modelRect;
	public RectTransform targetrect;
	public bool AutoResize = false;
	public float ZOffset = -1f;

	// Use this for initialization
	void Start () {
		Resize ();	
	}
	
	// Update is called once per frame
	void Update () {
		if (AutoResize) {
			Resize ();
		}
	}

	public void Resize () {
	}
}
