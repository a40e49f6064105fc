/*
 * Captures the rendered screen and stores it as files, then opens the facebookpost scene.
 * PhotoButtonPressed starts a coroutine that records a photo challenge win if one is pending and
 * removes the top canvas. The coroutine reads the finished frame into the static texture, fades in
 * a black mask and pauses the camera. It then writes PNG and JPG copies plus a numbered copy in
 * UserPictures and fills FacebookScript.data before opening the scene. Clean releases the shared
 * textures.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class game_button_takepicture : buttonswap {
	private GameObject cameraApply;


	private Color blackpicturefader;
	/// <summary>
	/// Shared with other scripts through the class. Clean destroys it, and Awake destroys any one
	/// left from an earlier capture.
	/// </summary>
	public static Texture2D texture = null;
	private Texture2D inner_texture;
	private	GameObject blackmask;
	
	/// <summary>
	/// Nulls each reference after Destroy so that later null checks see the texture as gone, then
	/// unloads unused assets and forces a collection.
	/// </summary>
	public static void Clean () {
		if (FacebookScript.texWithWhiteBg != null) {
			Destroy(FacebookScript.texWithWhiteBg);
			FacebookScript.texWithWhiteBg = null;
		}
		if (texture != null) {
			Destroy (texture);
			texture = null;
		}
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	
	new void OnEnable()
	{
		_OnEnable();
		// Each subscription here is paired with an unsubscription in OnDisable, so the handler is
		// not left on the static event.
		NativeToolkit.OnImageSaved += ImageSaved;
		
	}

	new void OnDisable()
	{
		_OnDisable();
		NativeToolkit.OnImageSaved -= ImageSaved;
		
	}
	private void ImageSaved(string path)
	{
	}

	
	void OnDestroy() {
	}
	
	void Awake () {

		inner_texture = new Texture2D(1,1);
		inner_texture.wrapMode = TextureWrapMode.Repeat;
		
		if (texture != null) {
			Destroy (texture);
		}
		
		cameraApply = GameObject.Find("cameraApply");
		
		blackpicturefader = new Color(0,0,0,0);
		
		
		_Awake();
		
		overall = overallinterface.GetOver().GetComponent<overallinterface>();
		
		blackmask = GameObject.Find("blackmask");

		// GameObject.Find only returns active objects, so the mask must be active when the scene
		// loads. It is then hidden until the fade starts.
		blackmask.SetActive(false);

	}
	public void PhotoButtonPressed()
	{
		StartCoroutine(RemoveInterfaceAndTakePicture());
	}
	IEnumerator RemoveInterfaceAndTakePicture()
	{
		// The flag is deleted on first use, so the score, answer and challenge state are saved
		// only once per photo game.
		if (bufferme.HasKey ("photogamestarted")) {
			bufferme.DeleteKey("photogamestarted");
			rewardScriptData temp = new rewardScriptData (true, false);
			rewardScript.dataToDisplay=temp;
			ScoresHelper.AddScore (overallinterface.Score_OnWin, false);
			trip_portal.ChallengeSaveAnswer (bufferme.GetInt ("current_challengenr", 0), 1);
			trip_portal.ChallengeSaveState (bufferme.GetInt ("current_challengenr", 0));
		}

		var imagecanvastop = GameObject.Find("imagecanvastop");
		// Removes the top canvas so that it does not appear in the captured pixels.
		Destroy(imagecanvastop);
		
		// We should only read the screen buffer after rendering is complete
		yield return new WaitForSeconds(0.1f);

		// Reading after WaitForEndOfFrame takes pixels from the completed frame.
		yield return new WaitForEndOfFrame ();
		
		// Create a texture the size of the screen, RGB24 format
		int width = Screen.width;
		int height = Screen.height;
		
		texture = new Texture2D( width, height, TextureFormat.RGB24, false );
		// Read screen contents into the texture
		texture.ReadPixels(new Rect( 0, 0, width, height), 0, 0 );
		texture.Apply();
		
		yield return new WaitForSeconds (0.2f);
		
		RawImage rend = blackmask.GetComponent<RawImage>();
		
		Color fadecol = new Color(0,0,0,0);
		
		float alpha = 0f;
		
		blackmask.SetActive(true);
		
		// Each frame adds 6 times deltaTime. At 60 frames per second that is 0.1 per frame, so the
		// mask becomes opaque in about 10 frames. The clamp stops alpha at exactly 1.
		while (alpha< 1f) {
			alpha += 0.1f*Time.deltaTime * 60f;
			
			if (alpha >1) alpha = 1;
			
			fadecol.a = alpha;
			
			rend.color = fadecol;
			
			yield return null;
		}
		
		NatCamU.Core.NatCam.Pause();
		
		//Now we must save the taken picture to the selfy list in the device.
		
		//First get the current user_id
		string userid = bufferme.GetString("current_userid");
		
		// Without a stored user id, System.Guid.Empty text is used. The same happens when no
		// login_token is stored, and in that case the stale current_userid is also removed.
		if (userid == string.Empty) {
			userid = System.Guid.Empty.ToString();
		}
		
		//then check if the login_token is not set, in this case, we currently have no grant access token
		//the picture was taken, but the current identifier might not have been destroyed. --> Appears in the winner picture selection
		//there for the current_userid would have the bad user id attached. This check fixes this.
		if (!bufferme.HasKey("login_token")) {
			bufferme.DeleteKey("current_userid");
			userid = System.Guid.Empty.ToString();
		}
		
		string language = overallinterface.GetMyValueFromRootNode("LanguageCode", overallinterface.rootnode);
		// The name pattern is gamecode_language_userid_, for example G1_en_U_. It gets .png at 509
		// and an index inserted before the extension below.
		string imagename = bufferme.GetString ("current_gamecode") + "_" + language + "_" + userid + "_";

		string path = Application.persistentDataPath + "/myphotos/myimage";

		// These bytes are PNG data. The same buffer is written to myphotos/myimage.png and handed
		// to NativeToolkit.SaveImageData.
		byte[] gettexturetojpg = texture.EncodeToPNG();
		Directory.CreateDirectory(Application.persistentDataPath + "/myphotos");
		if (System.IO.File.Exists(Application.persistentDataPath + "/MyImage.png")) File.Delete(Application.persistentDataPath + "/MyImage.png");
		
		if (System.IO.File.Exists(Application.persistentDataPath + "/facebookimage.png")) File.Delete(Application.persistentDataPath + "/facebookimage.png");
		System.IO.File.WriteAllBytes(path + ".png", gettexturetojpg );

		NativeToolkit.SaveImageData (gettexturetojpg, string.Empty);
		int imagenumber = 0;
		bool checksavedone = false;
		imagename = imagename + ".png";

		// The numbered gallery copy is made only when the root node has a LanguageCode.
		if (language != string.Empty) {
			if (!Directory.Exists (Application.persistentDataPath + "/UserPictures/")) {
				Directory.CreateDirectory (Application.persistentDataPath + "/UserPictures/");
			}

			if (imagename.ToUpper ().Contains (".PNG")) {
				// Indexes are tried from 0 up until a free name is found. If G1_en_U_0.png exists,
				// G1_en_U_1.png is used. The chosen path is stored in both
				// ServerConnector.lastTakenPicture and StaticHelper.UnSharedImage.
				while (checksavedone == false) {
					if (!System.IO.File.Exists (Application.persistentDataPath + "/UserPictures/" + imagename.Replace (".png", "") + imagenumber + ".png")) {
						ServerConnector.lastTakenPicture = Application.persistentDataPath + "/UserPictures/" + imagename.Replace (".png", "") + imagenumber + ".png";
						System.IO.File.Copy (path + ".png", Application.persistentDataPath + "/UserPictures/" + imagename.Replace (".png", "") + imagenumber + ".png");
						StaticHelper.UnSharedImage = Application.persistentDataPath + "/UserPictures/" + imagename.Replace (".png", "") + imagenumber + ".png";
						checksavedone = true;
					}
					imagenumber += 1;
				}
			}
		}

		ServerConnector.ignoreUploadPictures = true;
        ServerConnector.waitingForPictureUpload = true;

		string facebooksceen = Application.persistentDataPath + "/facebookimage.jpg";
		
		// A JPG copy of the same texture becomes facebookimage.jpg for the post scene.
		gettexturetojpg = texture.EncodeToJPG();
		
		System.IO.File.WriteAllBytes(facebooksceen,gettexturetojpg);
		gettexturetojpg = null;
		yield return new WaitForSeconds (0.03f);
		
		FacebookScript.data = new FacebookScriptData();

		//Check if fb post text is disabled by user, by checking the parameter in the appsettings.xml
		if (overallinterface.CheckExternalParameters("_FaceBookPredefined = false")) {
            FacebookScript.data.textToPost = string.Empty;
        }
        else {
            FacebookScript.data.textToPost = overallinterface.FacebookPostText;
        }

        bufferme.SetInt("phototaken", 1);

        // Tells the facebookpost scene to return to game_webcamphoto.
        FacebookScript.data.SceneToJumpBackTo = "game_webcamphoto";
		
		overall.OpenScene("facebookpost");
	}
}
