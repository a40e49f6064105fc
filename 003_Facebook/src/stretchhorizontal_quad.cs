/*
 * Scales the object evenly so the rendered width of its "stretchchild" child, or of the object
 * itself, matches the main camera's view width. It then shifts the object so its top, centre or
 * bottom edge stays in place, and stores in bottomOffset how far the bottom edge moved.
 * DoTheStretching is public and can run again. bottomOrig is captured only in Awake from
 * localScale.y, which takes the object's height to be its y scale.
 */
using UnityEngine;
using ZXing;
using ZXing.QrCode;

public class stretchhorizontal_quad : MonoBehaviour {
	public enum VerticalAlign { Top, Center, Bottom }
	public bool onlyScaleUp = false;
	public VerticalAlign aglineH = VerticalAlign.Center;

	float bottomOrig;

	public float bottomOffset { get; protected set; }

	// Use this for initialization
	void Awake () {
		
		bottomOrig = transform.position.y - transform.localScale.y / 2;

		DoTheStretching();
	}
	public void DoTheStretching() {
		
		GameObject mycam = GameObject.Find ("Main Camera");
		if (mycam == null)
			return;
		
		// The "Main Camera" object only decides whether to run; the maths uses Camera.main, or any
		// camera if there is none.
		Camera cam = Camera.main;
		if(cam == null)
			cam = FindObjectOfType<Camera>();
		
		GameObject child = Helper.FindInChildren (gameObject, "stretchchild");
		if (child == null) {
			child = gameObject;
		}
		Vector3 leftbottom=cam.ScreenToWorldPoint(Vector3.zero);
		Vector3 righttop=cam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0f));
		
		float orig_width=Mathf.Abs(leftbottom.x-righttop.x);

		Vector3 origscale=gameObject.transform.localScale;
		Vector3 newscale=gameObject.transform.localScale;
		Renderer rend=child.GetComponent<Renderer>();
		if (rend != null) {
			
			// Bounds are in world space, so the factor is view width over current rendered width.
			// For example, a view 10 wide, a rendered width of 4 and a scale of (2,1) become
			// (5,2.5).
			newscale.y = (newscale.y * (orig_width / rend.GetComponent<Renderer> ().bounds.size.x));
			newscale.x = (newscale.x * (orig_width / rend.GetComponent<Renderer> ().bounds.size.x));
			
			// This early return also skips the alignment and leaves bottomOffset at its earlier
			// value.
			if (onlyScaleUp && newscale.x < origscale.x)
				return;
			
			gameObject.transform.localScale = newscale;
		}

		float yAdd = 0;
		// Top moves the object down by half the height gained, keeping the top edge fixed; Bottom
		// moves it up, keeping the bottom edge fixed. A gain of 1 gives a shift of ∓0.5.
		if (aglineH == VerticalAlign.Top)
			yAdd = (origscale.y - gameObject.transform.localScale.y);
		else if (aglineH == VerticalAlign.Bottom)
			yAdd = (gameObject.transform.localScale.y - origscale.y);
		gameObject.transform.position += new Vector3(0, yAdd/2, 0);

		//scale up changes bottom position, we want to return how it affects the bottom position
		float bottom = transform.position.y - transform.localScale.y / 2;
		bottomOffset = bottom - bottomOrig;
	}
}
