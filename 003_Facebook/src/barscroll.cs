/*
 * Slides this UI element left and snaps it back to its starting x once it passes -500, looping
 * endlessly.
 */
using UnityEngine;

// this animates an object to move left indicating a scrollable section

public class barscroll : MonoBehaviour {

	RectTransform r;
	float startpos;

	void Awake()
	{
		r = gameObject.GetComponent<RectTransform> ();
		startpos = r.anchoredPosition.x;
	}

	void Update () 
	{
		Vector2 temp = r.anchoredPosition;
		// Speed is 20 × 30 = 600 units per second, about 10 per frame at 60 fps.
		temp.x -= 20.0f*Time.deltaTime*30.0f;
		if (temp.x < -500.0f)
			temp.x = startpos;
		r.anchoredPosition = temp;
	}
}
