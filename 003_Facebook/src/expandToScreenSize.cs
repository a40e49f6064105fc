/*
 * On Start, sets the local x scale, the y scale or both to the screen's world-space size, as
 * chosen by dims; z is left unchanged.
 */
using UnityEngine;

public enum dimentions {horizontal,vertical,both};

public class expandToScreenSize : MonoBehaviour {
	public dimentions dims;
	// Use this for initialization
	void Start () {
		Vector2 worldScreenSize=StaticHelper.WorldScreenSize();
		Vector3 newsize=transform.localScale;
		switch(dims)
		{
		case dimentions.horizontal:
			newsize.x=worldScreenSize.x;
			break;
		case dimentions.vertical:
			newsize.y=worldScreenSize.y;
			break;
		case dimentions.both:
			newsize.x=worldScreenSize.x;
			newsize.y=worldScreenSize.y;
			break;
		}

		transform.localScale=newsize;
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
