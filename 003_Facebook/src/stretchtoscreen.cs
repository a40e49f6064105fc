/*
 * In Awake, sets the object's scale to the main camera's visible world width and height,
 * multiplied by extrascale.
 */
using UnityEngine;

public class stretchtoscreen : MonoBehaviour {
	public bool swapxy;
	Vector3 leftbottom;
	Vector3 righttop;
	Vector3 sizevec;
	public float extrascale=1;
	public bool swapy;
	// Use this for initialization
	void Awake () 
	{
		if(overallinterface.loadedLevelname().Contains("photo"))
		{
			Vector3 aEulerAngle = this.gameObject.transform.eulerAngles;
		}
		Camera mycam=null;
		mycam = GameObject.Find("Main Camera").GetComponent<Camera>();		
		leftbottom=mycam.ScreenToWorldPoint(Vector3.zero);
		righttop=mycam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0f));
		if(swapxy)
		{
			// swapxy puts the view width into y and the view height into x.
			sizevec.y=Mathf.Abs(leftbottom.x-righttop.x);
			sizevec.x=Mathf.Abs(leftbottom.y-righttop.y);
		}
		else
		{
			sizevec.x=Mathf.Abs(leftbottom.x-righttop.x);
			sizevec.y=Mathf.Abs(leftbottom.y-righttop.y);
		}
		// In scenes whose name contains "photo", the object is flipped vertically; swapy flips it
		// again, so both together cancel. For example, a 5.6×10 view with extrascale 1.1 gives
		// 6.16×11.
		if(overallinterface.loadedLevelname().Contains("photo"))
		{
			sizevec.y=-sizevec.y;
		}
		if(swapy)
		{
			sizevec.y=-sizevec.y;
		}
		sizevec.x=sizevec.x*extrascale;
		sizevec.y=sizevec.y*extrascale;
		sizevec.z=1;
		this.gameObject.transform.localScale=sizevec;
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
