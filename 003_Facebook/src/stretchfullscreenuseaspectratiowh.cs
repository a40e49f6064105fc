/*
 * Scales the object once to cover the whole main-camera view while keeping the _MainTex aspect
 * ratio, so one side may extend past the screen. Start tries first, and Update retries each frame
 * until a texture is found; after that, scaleapplied stops any further work. If "Main Camera" is
 * missing, the corners stay at zero and the scale becomes zero.
 */
using UnityEngine;
using System;
using System.Linq;

public class stretchfullscreenuseaspectratiowh : MonoBehaviour {
	Camera mycam;
	public bool swapy;
	Vector3 leftbottom;
	Vector3 righttop;
	Vector3 sizevec;
	float screenratio;
	bool scaleapplied;
	// Use this for initialization
	void Awake () 
	{
		screenratio=(float)Screen.width/(float)Screen.height;
		Vector3 aEulerAngle = this.gameObject.transform.eulerAngles;
		GameObject obj=GameObject.Find("Main Camera");
		if(obj==null)
		{
			return;
		}
		mycam = obj.GetComponent<Camera>();	
		leftbottom=mycam.ScreenToWorldPoint(Vector3.zero);
		righttop=mycam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0f));
	}
	void Start()
	{
		ApplyScale();
	}
	void ApplyScale()
	{
		if(scaleapplied)
		{
			return;
		}
		Renderer rend= this.gameObject.GetComponent<Renderer>();
		Texture tex=rend.material.GetTexture("_MainTex");
		if(tex==null)
		{
			return;
		}
		float ratio=(float)tex.width/(float)tex.height;
		// A texture relatively wider than the screen is fitted to the view height, and a narrower
		// one to the view width. For example, a 0.5 screen ratio, a square texture and a view
		// height of 10 give 10×10 against a view 5 wide.
		if(ratio>=screenratio)
		{
			sizevec.y=Mathf.Abs(leftbottom.y-righttop.y);
			sizevec.x=ratio*sizevec.y;
		}
		else
		{
			sizevec.x=Mathf.Abs(leftbottom.x-righttop.x);
			sizevec.y=sizevec.x/ratio;
		}
		// In scenes whose name contains "photo", the object is flipped vertically; swapy flips it
		// again, so setting both cancels out.
		if(overallinterface.loadedLevelname().Contains("photo"))
		{
			sizevec.y=-sizevec.y;
		}
		if(swapy)
		{
			sizevec.y=-sizevec.y;
		}
		sizevec.z=1;
		this.gameObject.transform.localScale=sizevec;
		scaleapplied=true;
	}
	// Update is called once per frame
	void Update () 
	{
		if(!scaleapplied)
		{
			ApplyScale();
		}		
	}
}
