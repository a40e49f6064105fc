/*
 * Sets the object's x scale to the Camera.main view width in Awake. Then, every frame, it derives
 * the y scale from the _MainTex height-to-width ratio and sets the local y position from the same
 * ratio.
 */
using UnityEngine;
using ZXing;
using ZXing.QrCode;

public class stretchtoscreenhorizontal : MonoBehaviour {
	Vector3 leftbottom;
	Vector3 righttop;
	public float halfPercent=.485f;
	// Use this for initialization
	void Awake () 
	{
		leftbottom=Camera.main.ScreenToWorldPoint(Vector3.zero);
		righttop=Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0f));
		Vector3 vec;
		// The new vector leaves z at 0; TheAction fills in y.
		vec=new Vector3();
		vec.x=Mathf.Abs(leftbottom.x-righttop.x);
		this.gameObject.transform.localScale=vec;
		TheAction();
	}
	void Update()
	{
		TheAction();
	}
	void TheAction()
	{
		Texture tex=this.gameObject.GetComponent<Renderer>().material.GetTexture("_MainTex");
		if(tex==null)
		{
			return;
		}
		float ratio=(float)tex.height/(float)tex.width;
		Vector3 vec=this.gameObject.transform.localScale;
		vec.y=vec.x*ratio;
		this.gameObject.transform.localScale=vec;
		Vector3 posvec=this.gameObject.transform.localPosition;
		// For example, a view width of 10, a 2:1 texture (ratio 0.5) and halfPercent 0.485 give a
		// y scale of 5 and a y position of 2.425.
		posvec.y=ratio*halfPercent*Mathf.Abs(leftbottom.x-righttop.x);
		this.gameObject.transform.localPosition=posvec;
	}
}
