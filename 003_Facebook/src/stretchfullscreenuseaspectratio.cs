/*
 * Every frame, scales the object so its height equals the main camera's visible world height and
 * its width follows the _MainTex aspect ratio. The screen corners are read only once, in Awake.
 */
using UnityEngine;

public class stretchfullscreenuseaspectratio : MonoBehaviour {
	Camera mycam;
	public bool swapy;
	Vector3 leftbottom;
	Vector3 righttop;
	Vector3 sizevec;
	public bool camerasurface;
	// Use this for initialization
	void Awake () 
	{
		Vector3 aEulerAngle = this.gameObject.transform.eulerAngles;
		mycam = GameObject.Find("Main Camera").GetComponent<Camera>();	
		leftbottom=mycam.ScreenToWorldPoint(Vector3.zero);
		righttop=mycam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0f));
		ApplyScale();
	}
	void ApplyScale()
	{
		Renderer rend= this.gameObject.GetComponent<Renderer>();
		Texture tex=rend.material.GetTexture("_MainTex");
		float ratio=(float)tex.width/(float)tex.height;
		sizevec.y=Mathf.Abs(leftbottom.y-righttop.y);
		sizevec.x=sizevec.y*ratio;
		// With camerasurface, the visible height is used as the width and the height is divided
		// from it. For example, a view height of 10 with a 2:1 texture gives a 10×5 scale.
		if(camerasurface)
		{
			sizevec.x=Mathf.Abs(leftbottom.y-righttop.y);
			sizevec.y=sizevec.x/ratio;
		}
		if(swapy)
		{
			// A negative y scale mirrors the object vertically.
			sizevec.y=-sizevec.y;
		}
		sizevec.z=1f;
		this.gameObject.transform.localScale=sizevec;
	}
	// Update is called once per frame
	void Update () 
	{
		ApplyScale();

	}
}
