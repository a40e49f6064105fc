/*
 * Each frame copies the target's size with width and height swapped, so a 200x50 target gives this
 * rect 50x200.
 */
using UnityEngine;

public class FollowInversedSize : MonoBehaviour {
	public RectTransform targetRect;
	private RectTransform thisRect;

	void Start () {
		thisRect = GetComponent<RectTransform> ();
	}

	void Update () {
		Vector2 newsize = thisRect.sizeDelta;

		Vector2 oldsize = targetRect.sizeDelta;
		newsize.x = oldsize.y;
		newsize.y = targetRect.sizeDelta.x;
		thisRect.sizeDelta = newsize;
	}
}
