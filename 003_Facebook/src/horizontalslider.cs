/*
 * Drag handle that maps its x position between minpos and maxpos onto a value between minunit and
 * maxunit, saved under a bufferme key. Awake restores the saved value as a cursor position and
 * shows it on a child TextMesh named "value". Update moves the object with mouse drags, clamps it,
 * writes the value back and refreshes the label. Input is ignored while SNAILRUSHDATEPICKER or
 * yesno flags a dialog, and a slider whose name contains "audioguide" pauses the story audio
 * during the drag and resumes it on release.
 */
using UnityEngine;
using UnityEngine.UI;

public class horizontalslider : MonoBehaviour {
	
	public float minunit = 0f; 
	public float maxunit = 1f; 
	public float minpos = -0.168f;
	public float maxpos = 0.273f;

	public string myplayerprefsname = "";
	public string unit = "";
	
	private GameObject cursor;
	
	private Camera m_ViewCamera;
	
	private Vector3 originpos;
	
	private bool wasIpressed = false;
	
	private float imagewidth;
	private TextMesh displayvalue;
	
	public float displayfloat;

	private bool wasactive = false;


	// Use this for initialization
	void Awake () {
		
		displayfloat = -0.32f;

		
		cursor = this.gameObject;
		
		GameObject goodie = Helper.FindInChildren(this.gameObject, "value");
		if(goodie!=null){
			displayvalue = goodie.GetComponent<TextMesh>();
		}else{
			displayvalue = null;
		}
		
		GameObject go = GameObject.Find("Main Camera");
		if(go==null) {
			return;
		}
		m_ViewCamera = go.GetComponent<Camera>();
		
		// A key containing "xx" becomes per challenge: with challenge number 3, "level_xx" turns
		// into "level_3".
		if(myplayerprefsname!=string.Empty && myplayerprefsname.Contains("xx")){
			myplayerprefsname = myplayerprefsname.Replace("xx",bufferme.GetInt("current_challenge_nr",0).ToString());
		}

		// A BoxCollider is added when missing because Update hit-tests the press through the
		// collider.
		BoxCollider dim = this.gameObject.GetComponent<BoxCollider>();
		if(dim==null){
			this.gameObject.AddComponent<BoxCollider>();
		}
		dim = this.gameObject.GetComponent<BoxCollider>();
		
		imagewidth = dim.size.x * this.gameObject.transform.localScale.x/2f;
		
		// Update stores normalized*(maxunit-minunit), so dividing by the same range gives back the
		// 0..1 position; only values above 1 are clamped.
		displayfloat = bufferme.GetFloat(myplayerprefsname);
		displayfloat/=(maxunit-minunit);
		if(displayfloat>1f){
			displayfloat=1f;
		}
		if(myplayerprefsname!=string.Empty){
			Vector3 startp = cursor.transform.position;
			startp.x = minpos + displayfloat*(maxpos-minpos);
			cursor.transform.position = startp;
			DisplayValue();
		}
	}
	
	
	void DisplayValue(){
		if(displayvalue==null) return;
		
		// Shows the whole-number part: with maxunit 100 a 0.5 position reads "50" plus unit, while
		// anything under 1 leaves the label blank.
		float tm = displayfloat * (maxunit-minunit);
		
		int val = (int)tm;
		if(val<=0){
			displayvalue.text = string.Empty;	
		}else{
			displayvalue.text = val.ToString()+" "+unit;
		}
		
	}
	

	
	// Update is called once per frame
	void Update () {
		
		if(SNAILRUSHDATEPICKER.DatePicker) return;
		if(yesno.YesNo) return;

		
		Ray ray = m_ViewCamera.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		
		if(Input.GetMouseButtonDown(0) && buttonswap.scrollingup==false){
			if(cursor.GetComponent<Collider>().Raycast (ray,out hit,100000000.0f)){
				originpos = m_ViewCamera.ScreenToWorldPoint(Input.mousePosition);
				wasIpressed = true;

				if(this.gameObject.name.Contains("audioguide") && game_button_playaudioguide.started){
					game_storyboard.audioguide_play.SetActive(false);
					game_storyboard.audioguide_pause.SetActive(true);
					if(game_storyboard.audioguideSource.isPlaying){
						game_storyboard.audioguideSource.Pause();
					}
					wasactive=true;
				}
			}


		}
		if(Input.GetMouseButtonUp(0)){
			wasIpressed = false;
			if(wasactive){
				game_button_playaudioguide.started = true;
				game_storyboard.audioguideSource.UnPause();
				game_storyboard.audioguide_play.SetActive(false);
				game_storyboard.audioguide_pause.SetActive(true);
			}
			wasactive=false;
		}else if(wasIpressed){
			// The cursor follows the mouse's x movement since the last frame, and originpos
			// advances each frame so deltas are not counted twice.
			Vector3 newp = m_ViewCamera.ScreenToWorldPoint(Input.mousePosition); 
			float diffx = newp.x - originpos.x;
			originpos = newp;
			newp = cursor.transform.position;
			newp.x+=diffx;
			if(newp.x<minpos){
				newp.x=minpos;
			}
			if(newp.x>maxpos){
				newp.x=maxpos;
			}
			cursor.transform.position = newp;
			
			// Example: minpos -0.168, maxpos 0.273 and cursor x 0.0525 give 0.2205 / 0.441 = 0.5.
			displayfloat = (newp.x-minpos)/(maxpos-minpos); 		
		
			float tm = displayfloat * (maxunit-minunit);
			
			
			if(myplayerprefsname!=string.Empty) {
				bufferme.SetFloat(myplayerprefsname,tm);
				// Changing a filter value drops the saved LastScrollPos key.
				if(myplayerprefsname.Contains("filter")){
					bufferme.DeleteKey("LastScrollPos");
				}
			}
			
			DisplayValue();
			
			
		}
		
		
		
	}
	
	
	
}
