/*
 * Drags this object up and down with the mouse or a touch, keeping its local y between 0 and
 * maxyval, and keeps it gliding after release with inertia that fades. In the "GameList" scene,
 * Awake restores the saved "LastScrollPos" only while the "comingfromgamedetails" key exists, and
 * Start then deletes that key so later visits start at the default position. Awake caches the
 * camera, the overallinterface component and the optional side_elevator scrollbar before Update
 * uses them. wasIpressed and inertie are static, so every instance shares them. The scrollbar is
 * hidden each frame and shown again only while the list is being dragged or is gliding.
 */
using UnityEngine;

public class scrollbg : MonoBehaviour {
	public static bool wasIpressed;
	Vector3 startpos;
	public Camera m_ViewCamera;
	public static float inertie;
	bool icanmove;
	GameObject side_elevator;
	GameObject inside_elevator;
	float elevatorheight;
	float insideheight;
	public float maxyval=5;
	overallinterface overall;
	void Start () 
	{
		if(overallinterface.loadedLevelname()=="GameList")
		{
			bufferme.DeleteKey("comingfromgamedetails");
		}
	}
	void Awake () 
	{
		if(overallinterface.loadedLevelname()=="GameList")
		{
			if(!bufferme.HasKey("comingfromgamedetails"))
			{
				// Without the marker key, the saved position is thrown away, so the list opens
				// where the scene places it.
				bufferme.DeleteKey("LastScrollPos");
			}
			if(bufferme.HasKey("LastScrollPos"))
			{
				Vector3 startPos=gameObject.transform.position;
				startPos.y=bufferme.GetFloat("LastScrollPos");
				gameObject.transform.position=startPos;
			}
		}
		overall=overallinterface.GetOver().GetComponent<overallinterface>();
		m_ViewCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
		side_elevator=GameObject.Find("side_elevator");
		if(side_elevator!=null)
		{
			inside_elevator=Helper.FindInChildren(side_elevator,"inside");
			BoxCollider coli=side_elevator.GetComponent<BoxCollider>();
			if(coli==null)
			{
				side_elevator.AddComponent<BoxCollider>();
			}
			coli=side_elevator.GetComponent<BoxCollider>();
			// Track height is the collider height times the track's local y scale; the thumb
			// height is kept unscaled because its scale is rewritten later.
			elevatorheight=coli.size.y*side_elevator.transform.localScale.y;
			coli=inside_elevator.GetComponent<BoxCollider>();
			if(coli==null)
			{
				inside_elevator.AddComponent<BoxCollider>();
			}
			coli=inside_elevator.GetComponent<BoxCollider>();
			insideheight=coli.size.y;
		}
	}
	void Inside_elevator_scaler()
	{
		// Thumb scale shrinks as the scroll range grows: maxyval 5 gives 2/7, about 0.29. upper_y
		// and lower_y are the thumb centres at the two ends of the track. ydiff maps local y from
		// 0..maxyval linearly onto that span, so y=0 puts the thumb at the top and y=maxyval at
		// the bottom.
		float scalevalue=2/(2+maxyval);
		float scaledHeight=insideheight*scalevalue;
		float upper_y=side_elevator.transform.position.y+elevatorheight/2-scaledHeight/2;
		float lower_y=side_elevator.transform.position.y-elevatorheight/2+scaledHeight/2;
		float ydiff=(lower_y-upper_y)*gameObject.transform.localPosition.y/maxyval;
		Vector3 setVec=inside_elevator.transform.position;
		setVec.y=upper_y+ydiff;
		inside_elevator.transform.position=setVec;
		inside_elevator.transform.localScale=new Vector3(1,scalevalue,1);
	}
	void Update () 
	{
		// While the "gameoverdisplay" key exists, input is ignored and nothing moves.
		if(bufferme.HasKey("gameoverdisplay"))
		{
			return;
		}
		
		if(Input.GetMouseButtonDown(0))
		{
			overall.allowedtoverify=true;
		}
		if(Input.GetMouseButtonDown(0))
		{
			wasIpressed=true;
			startpos=m_ViewCamera.ScreenToWorldPoint(Input.mousePosition);
			inertie=0;
			// A new press cancels any glide. Movement waits until the pointer has moved more than
			// 0.05 world units, and after that it follows every delta until release.
			icanmove=false;
		}
		if(side_elevator!=null)
		{
			side_elevator.SetActive(false);
		}
		if(wasIpressed)
		{
			Vector3 currentpos=m_ViewCamera.ScreenToWorldPoint(Input.mousePosition);
			float direction=currentpos.y-startpos.y;
			if(Mathf.Abs(direction)>0.05f)
			{
				icanmove=true;
			}
			if(icanmove)
			{
				// startpos is reset each frame so that direction is a per-frame delta. The last
				// delta is kept as inertie for the glide after release.
				startpos=currentpos;
				currentpos=gameObject.transform.localPosition;
				currentpos.y=currentpos.y+direction;
				inertie=direction;
				if(currentpos.y<0)
				{
					currentpos.y=0;
				}
				if(currentpos.y>maxyval)
				{
					currentpos.y=maxyval;
				}
				gameObject.transform.localPosition=currentpos;
			}
		}
		else
		{
			if(inertie!=0)
			{
				// The glide speed is capped at ±0.3 per frame and then multiplied by 0.91 each
				// frame, stopping below 0.01. From 0.3 that takes about 37 frames.
				if(inertie>0.3f)
				{
					inertie=0.3f;
				}
				if(inertie<-0.3f)
				{
					inertie=-0.3f;
				}
				Vector3 currentpos=gameObject.transform.localPosition;
				currentpos.y=currentpos.y+inertie;
				if(currentpos.y<0)
				{
					currentpos.y=0;
				}

				if(currentpos.y>maxyval)
				{
					currentpos.y=maxyval;
				}
				gameObject.transform.localPosition=currentpos;
				inertie*=0.91f;
				if(Mathf.Abs(inertie)<0.01f)
				{
					inertie=0;
				}
			}
		}

		if(wasIpressed||inertie!=0)
		{
			// The scrollbar is only updated and shown when there is a scroll range and the list is
			// being dragged or is still gliding.
			if(maxyval>0)
			{
				if(side_elevator!=null)
				{
					Inside_elevator_scaler();
					if(inside_elevator.transform.localScale.y!=1)
					{
						side_elevator.SetActive(true);
					}
				}
			}
		}
		
		// Release is checked after the move, so the last drag delta of the release frame is still
		// applied and becomes the glide speed.
		if(Input.GetMouseButtonUp(0))
		{
			wasIpressed=false;
		}
		

		
	}
}
