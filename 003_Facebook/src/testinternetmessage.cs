/*
 * Shows an internet warning over the video guide when the level's video streams over HTTP and the
 * connection drops, and restarts the video when the connection returns. Update checks every frame.
 * While offline it keeps hiding the video parts and showing the warning text and top panel; on the
 * first connected frame after that it restores them.
 */
using UnityEngine;
using System.IO;

public class testinternetmessage : MonoBehaviour {
	
	static public GameObject video_guide_text;

	checkinternet internet;
	GameObject videoguide_playvideo;
	GameObject videoguide_black;

	/// <summary>
	/// Not assigned in this class; when it is null, the hide and restore steps skip it.
	/// </summary>
	static public GameObject intermediate;

	/// <summary>
	/// Static so other scripts can see whether the warning is up; Awake resets it for each new
	/// instance.
	/// </summary>
	static public bool messagedisplayed;
	bool wasnotconnected;

	void Awake(){

		messagedisplayed = false;
		videoguide_playvideo = Helper.FindInChildren(gameObject,"videoguide_playvideo");
		videoguide_black = Helper.FindInChildren(gameObject,"videoguide_black");

		video_guide_text = Helper.FindInChildren(gameObject,"video_guide_text");		
		video_guide_text.SetActive(false);

		internet  = overallinterface.GetOver().GetComponent<checkinternet>();

	}


	// Update is called once per frame
	void Update () {

		if(File.Exists(game_storyboard.videoguidepath) && game_storyboard.video_http){	// A level has a video AND it is on http
			if(!internet.connected){
				
				GameObject startbutton = Helper.FindInChildren(gameObject,"videoguide_start");
				Vector3 bpos = startbutton.transform.localPosition;
				// Centres the start button horizontally while the play control is hidden.
				bpos.x = 0;
				startbutton.transform.localPosition = bpos;

				GameObject target = Helper.FindInChildren(GameObject.Find("top_anchor"),"inner_anchor"); 
				TextMesh text = Helper.FindInChildren(target,"text").GetComponent<TextMesh>();
				text.text = localization.GetTextWithKey("WARNINGTITLE_INTERNET");

				messagedisplayed = true;
				
				GameObject toppaneldisplay = Helper.FindInChildren(GameObject.Find("top_anchor"),"toppaneldisplay");  
				toppaneldisplay.SetActive(true);
				
				if(videoguide_playvideo.activeInHierarchy){
					Helper.SetVisible(videoguide_playvideo,false);
				}
				
				if(videoguide_black.activeInHierarchy){
					Helper.SetVisible(videoguide_black,false);
				}
				
				if(intermediate != null){
					if(intermediate.activeInHierarchy){
						Helper.SetVisible(intermediate,false);
					}
				}
				
				if(!video_guide_text.activeInHierarchy){
					video_guide_text.SetActive(true);
				}
				
				wasnotconnected = true;
				
				
			}else{		// CONNECTED, PLAY AGAIN VIDEO
				// wasnotconnected limits this to the first connected frame after an outage. The
				// video restarts only if the warning text was actually showing.
				if(wasnotconnected){
					
					messagedisplayed = false;
					
					if(video_guide_text.activeInHierarchy){

						GameObject toppaneldisplay = Helper.FindInChildren(GameObject.Find("top_anchor"),"toppaneldisplay");  
						toppaneldisplay.SetActive(false);
						
						if(intermediate != null){
							Helper.SetVisible(intermediate,true);
						}
						
						game_storyboard.SetVideoScreen();
						MedaiPlayer_Taltano.StartLoadHttp();
						
					}
					
					video_guide_text.SetActive(false);
					wasnotconnected = false;
					
				}
			}
		}
	}
}
