/*
 * Lets the user scroll a text block vertically by dragging with the mouse, then lets it glide on
 * and slow down after release. A press on this object's collider starts a drag, and the press flag
 * is shared with other scripts. Each frame, the drag or the leftover speed moves the text holder.
 * Its height is kept between its starting height and that height plus the text's rendered height.
 * While a drag is active, the storyboard scroll is told to yield, and releasing the button gives
 * control back.
 */
using UnityEngine;

public class game_scrollInfotextfull : MonoBehaviour {

		public static bool wasIpressed=false;//for global fataher script
		Vector3 startpos;
		Camera m_ViewCamera;
		public static float startval=-0.1739857f; 
		float inertie=0;
		bool icanmove=false;
		float maxyval=5;
		public static  GameObject textscrollfather;
		GameObject textobj;
		TextMesh tmtextobj;
		bool gettextheight=false;
		Transform myfather;

		void Awake(){
					m_ViewCamera=GameObject.Find("Main Camera").GetComponent<Camera>();
					 textscrollfather=Helper.FindInChildren(this.gameObject,"scrolltext");
					 textobj=Helper.FindInChildren(textscrollfather,"infotext");
					 tmtextobj=textobj.GetComponent<TextMesh>();
		  			 myfather=this.gameObject.transform.parent;
		}


		void Start () {
					// The holder's starting height becomes the lowest allowed position.
					startval=textscrollfather.transform.position.y;
					
		}
		
		// Update is called once per frame
		void Update () {
						
						if(!gettextheight)
						if(tmtextobj.text.Length>10){
								// The scroll range is the rendered text height minus 0.17, floored
								// at 0.
								maxyval=textobj.GetComponent<Renderer>().bounds.size.y-0.17f;
								if(maxyval<0)maxyval=0;
								
						}
					

						RaycastHit hit;
								Ray ray =m_ViewCamera.ScreenPointToRay(Input.mousePosition);

						if (this.gameObject.GetComponent<Collider>().Raycast (ray, out hit, 100000000f))
								if (Input.GetMouseButtonDown (0)) {
										wasIpressed = true;
									startpos=m_ViewCamera.ScreenToWorldPoint(Input.mousePosition);
									inertie=0;
									icanmove=false;
									game_storyboard_scrollin.scrolloverrid=true;
								}

						if(wasIpressed){
									Vector3 pos=m_ViewCamera.ScreenToWorldPoint(Input.mousePosition);
									float forw=pos.y-startpos.y;
									
									// Movement begins only after the pointer passes 0.022 units,
									// so a plain click does not scroll.
									if(Mathf.Abs(forw)>0.022f)
									icanmove=true;
									
									if(icanmove){
											// Resetting the start point makes forw a per-frame
											// change, which also serves as the glide speed.
											startpos=pos;
											pos=textscrollfather.transform.position;
											pos.y+=forw;
											inertie=forw;
											if(pos.y<startval)pos.y=startval;
											if(pos.y>startval+maxyval)pos.y=startval+maxyval;
											textscrollfather.transform.position=pos;
									}

					}else if(inertie!=0){
							if(inertie>0.3f)inertie=0.3f;
							if(inertie<-0.3f)inertie=-0.3f;
							Vector3 pos=textscrollfather.transform.position;
							pos.y+=inertie;
							if(pos.y<startval)pos.y=startval;
							if(pos.y>startval+maxyval)pos.y=startval+maxyval;
							textscrollfather.transform.position=pos;
							// Starting at the 0.3 cap, the speed drops to 0.273, then 0.248, and
							// stops after about 37 frames.
							inertie*=0.91f;
							if(Mathf.Abs(inertie)<0.01f)
							inertie=0;

						}

					if(Input.GetMouseButtonUp(0)){
							game_storyboard_scrollin.scrolloverrid=false;
							wasIpressed=false;
					}

		}//update
}
