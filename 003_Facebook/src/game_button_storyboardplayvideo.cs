/*
 * Drives the play button on a storyboard video page. Awake caches the navigation buttons under
 * center_anchor, hides the media player interface and arms playfromstart. Start places the play
 * button and shows an extra image only on augmented reality pages. Update picks, every frame,
 * which navigation buttons are visible. ButtonPressed opens the augmented reality scene or starts
 * and stops playback, then moves the black overlay and the start graphic.
 */
using UnityEngine;

public class game_button_storyboardplayvideo : buttonswap {
	
	private GameObject inner_anchor;
	
	private GameObject videoguide_quitscene;
	
	private GameObject videoguide_validscene;
	
	private GameObject videoguide_validatepreview;
	private GameObject videoguide_validatenext;
	private GameObject videoguide_nextpreview;
	private GameObject videoguideback_button;
	
	/// <summary>
	/// Static, so the value lasts across scenes. When true, Update shows the validate button in
	/// place of the next button.
	/// </summary>
	public static bool movie_played_once = false;
	
	private checkinternet internet;
	
	/// <summary>
	/// Awake sets this to true, so the first press calls StartPlaying. Every press then clears it,
	/// so later presses call StopPlaying until a new Awake runs.
	/// </summary>
	public static bool playfromstart = false;
	
	
	void Start ()
	{
		
		GameObject videoguide_playvideo = Helper.FindInChildren(inner_anchor, "videoguide_playvideo");
		GameObject videoguide_extraimage = Helper.FindInChildren(inner_anchor, "videoguide_extraimage");
		
		if (game_storyboard.AugmenterRealityPage) {

			videoguide_playvideo.transform.localPosition = new Vector3(videoguide_playvideo.transform.localPosition.x, 
				0.033f, 
				videoguide_playvideo.transform.localPosition.z);

			videoguide_extraimage.SetActive(true);
			
			// The extra image takes its main texture from Taltano.png in the persistent data
			// folder.
			Texture2D zetex = texturestack.LoadTextureStackFile(Application.persistentDataPath + "/Taltano.png", true);
			Renderer buttonrender = videoguide_extraimage.GetComponent<Renderer>();
			buttonrender.material.SetTexture("_MainTex", zetex);

		}
		else {
			
			videoguide_playvideo.transform.localPosition = new Vector3(videoguide_playvideo.transform.localPosition.x, 
				0.1919991f, 
				videoguide_playvideo.transform.localPosition.z);

			videoguide_extraimage.SetActive(false);

		}

	}
	

	void Awake () {
		
		if (overallinterface.EarlReject()) {
			return;
		}
		
		playfromstart = true;
		
		_Awake();
		
		// If _Awake left overall unset, every cached button reference stays null.
		if (overall == null) return; 
		
		inner_anchor  = GameObject.Find("center_anchor");
		
		videoguideback_button = Helper.FindInChildren(inner_anchor, "videoguideback_button");
		
		videoguide_quitscene = Helper.FindInChildren(inner_anchor, "videoguide_next");
		
		videoguide_validscene = Helper.FindInChildren(inner_anchor, "videoguide_validate");
		
		videoguide_validatepreview = Helper.FindInChildren(inner_anchor, "videoguide_validatepreview");
		
		videoguide_validatenext = Helper.FindInChildren(inner_anchor, "videoguide_validatenext");
		
		MedaiPlayer_Taltano.HideInterface();

		
		internet = overall.GetComponent<checkinternet>();
	
		
	}

	void Update () {
		
		// Any lookup that failed in Awake is retried each frame while the back button is still
		// missing. All five references are refetched together.
		if (videoguideback_button == null) {
			videoguideback_button = Helper.FindInChildren(inner_anchor, "videoguideback_button");
			
			videoguide_quitscene = Helper.FindInChildren(inner_anchor, "videoguide_next");
			
			videoguide_validscene = Helper.FindInChildren(inner_anchor, "videoguide_validate");
			
			videoguide_validatepreview = Helper.FindInChildren(inner_anchor, "videoguide_validatepreview");
			
			videoguide_validatenext = Helper.FindInChildren(inner_anchor, "videoguide_validatenext");
			
		}
		
		base._Update();

		if (game_storyboard.AugmenterRealityPage) {
			return;
		}
		
		// On preview or location-free pages that have a stored route or challenge, only the
		// preview or next validate variant and the back button are shown. The return skips the
		// default layout below.
		if ( game_storyboard.isPreviewPage || game_storyboard.MyNoLocation 
			|| overallinterface.NoLocation || overallinterface.IsLocationIdentifierType() ) {
			if (bufferme.HasKey("current_route_json") ||
				bufferme.HasKey("current_challenge_json")) {

					if (game_storyboard.isPreviewPage) {
					videoguide_validatepreview.SetActive(true);
					videoguide_validatenext.SetActive(false);

					}else {
						videoguide_validatepreview.SetActive(false);
						videoguide_validatenext.SetActive(true);

					}

					if (videoguideback_button != null) videoguideback_button.SetActive(true);
				videoguide_quitscene.SetActive(false);
				videoguide_validscene.SetActive(false);
				return;
			}
		}

		// The default layout hides the validate variants and shows either the next button or the
		// validate button, depending on movie_played_once.
		if (videoguideback_button != null) videoguideback_button.SetActive(false);
		videoguide_validatepreview.SetActive(false);
		videoguide_validatenext.SetActive(false);

		if (movie_played_once) {
			videoguide_quitscene.SetActive(false);
			videoguide_validscene.SetActive(true);
			
		}
		else {
			videoguide_quitscene.SetActive(true);
			videoguide_validscene.SetActive(false);
			
		}
		
	}
	
	
	static void DialogFinished(bool result)
	{
		
	}
	
	public override void ButtonPressed()
	{
	
		base.ButtonPressed();
		
		if (game_storyboard.AugmenterRealityPage) {
			
			overall.OpenScene("augreal_scene1");
			return;
		}
		
		if (playfromstart == false){
			
			MedaiPlayer_Taltano.StopPlaying();
			
		}else{
			MedaiPlayer_Taltano.StartPlaying();
		}
		
		playfromstart = false;
		
		
		
		// The black overlay moves to x 0 and the start graphic moves to x 1000, which swaps which
		// of the two is in view.
		GameObject viedeo_black = Helper.FindInChildren(inner_anchor, "videoguide_black");
		
		Vector3 black_pos = viedeo_black.transform.localPosition;
		black_pos.x = 0;
		viedeo_black.transform.localPosition = black_pos;
		
		GameObject video_start = Helper.FindInChildren(inner_anchor, "videoguide_start");
		Vector3 start_pos = video_start.transform.localPosition;
		start_pos.x = 1000;
		video_start.transform.localPosition = start_pos;
		
		if (game_storyboard.ami360) {
			game_storyboard.my360scene.SetActive(true);
			
		}
	}
}
