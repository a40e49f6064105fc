/*
 * In Awake, sets the object's scale so the BoxCollider of "stretchchild", or of the object itself,
 * spans 101% of the main camera's view width.
 */
using UnityEngine;
using ZXing;
using ZXing.QrCode;

public class stretchhorizontalonly : MonoBehaviour {

	// Use this for initialization
	void Awake () 
	{		
		Camera mycam=null;
		mycam = GameObject.Find("Main Camera").GetComponent<Camera>();
		GameObject child;
	
		child=Helper.FindInChildren(gameObject,"stretchchild");
		if(child==null)
		{
			child=gameObject;
		}
		BoxCollider coli=child.GetComponent<BoxCollider>();
		if(coli==null)
		{
			child.AddComponent<BoxCollider>();
		}
		coli=child.GetComponent<BoxCollider>();
		Vector3 leftbottom=mycam.ScreenToWorldPoint(Vector3.zero);
		Vector3 righttop=mycam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0f));
		
		float length=Mathf.Abs(leftbottom.x-righttop.x);
		// The scale is replaced rather than multiplied, so y and z become 1 and any editor-set
		// scale is lost.
		Vector3 newscale=new Vector3();
		newscale.x=(length*1.01f)/ coli.size.x;
		newscale.y=1;
		newscale.z=1;
		gameObject.transform.localScale=newscale;
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
