/*
 * Drives the main profile screen. Awake clears an old cached image, pushes pending uploads,
 * requests profile boards and may jump straight into the friend flow. Start fills the name, points
 * and trip texts from StaticHelper.CurrentUserDetails and starts the rewards and portrait
 * coroutines. The portrait comes from a cached myprofilepic.jpg or from an HTTP download that
 * retries every five seconds; its bytes land in savedata. ApplyImage then turns those bytes into
 * the avatar, a faded background and a blurred copy that cross-fades in. The friends button asks
 * for consent or goes straight on, loading contacts first when none are known, then opens the
 * friend list scene.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Linq;
using BestHTTP;

#pragma warning disable 168,219

public class ProfileMainPage : MonoBehaviour {
	string message=string.Empty; 
	bool rotate=true;
	/// <summary>
	/// Raw bytes of the profile picture, filled by GetPortrait from the cache or by
	/// ImageDownloaded, and decoded by ApplyImage.
	/// </summary>
	byte[] savedata;
	public Image userImage; 
	/// <summary>
	/// Once ApplyImage has started this stays true, so Update only starts ApplyImage while no run
	/// has begun.
	/// </summary>
	bool ImageLoaded;
	public Text Points;
	public Text trips;

	public Text Name;


	public GameObject NoInternetPanel;
	public GameObject FriendsOkPanel;

	Texture2D portraitTexture;

	GameObject overallBackButton;
	public GameObject progress;
	public Canvas canvas;
	public bool loadNextScene = false;
	AsyncOperation async;

	public GameObject clearFriendsButton;
	public GameObject showFriendListEarlyButton;
    public Image userBlurImage;
    public Image userBlurImage2;
    /// <summary>
    /// A 1x1 black texture built in Awake, stretched over the screen by OnGUI and destroyed in
    /// OnDestroy.
    /// </summary>
    Texture2D inner_texture;
    public Text Rewards;
    /// <summary>
    /// Alpha of userBlurImage, shared by both fade coroutines, so FadeInBackgroundImage2 continues
    /// from whatever value FadeInBackgroundImage1 reached.
    /// </summary>
    private float Transparancy=0;
    bool blurloaded=false;
	void Awake()
	{
		portraitTexture = new Texture2D(0,0);
        
        string path = Application.persistentDataPath + "/rewards";
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
		// A stale facebookimage.png is removed on every visit to this screen.
		if (File.Exists (Application.persistentDataPath + "/facebookimage.png")) {
			File.Delete(Application.persistentDataPath + "/facebookimage.png");
		}

		// Pending data is pushed through the ServerConnector only when the overall interface
		// object exists.
		GameObject go = overallinterface.GetOver ();
		if (go != null) {
			go.GetComponent<ServerConnector>().uploadAll();
		}
		overallinterface.RequestProfileBoards();

        // A single black pixel with Repeat wrap is enough because OnGUI stretches it across the
        // whole screen.
        inner_texture = new Texture2D(1, 1);

        inner_texture.wrapMode = TextureWrapMode.Repeat;

        // create the color for the box then set each pixel in the texture to the color
        Color color1 = new Color(0.0f, 0.0f, 0.0f,1.0f);
        inner_texture.SetPixel(0, 0, color1);
        // actually apply the valuees to the texture. SUPER IMPORTANT
        inner_texture.Apply();
        // This is a one-shot flag: it is deleted before ToFriendList runs, so the jump happens
        // only on the visit that follows setting it.
        if (bufferme.HasKey("JumpToMainProfilePage"))
        {
            bufferme.DeleteKey("JumpToMainProfilePage");
            ToFriendList();
        }
	}

	void Start()
	{
        GlobalAnalytics.LogScene("MainProfileScreen");
        int profile_plus = 0;
        
        // One-shot success notice: the flag is cleared and the panel's timer reset to 0 before the
        // panel is shown.
        if (StaticHelper.Show_profile_friends_sync_success == true)
        {
            StaticHelper.Show_profile_friends_sync_success = false;
            FriendsOkPanel.GetComponent<showAndHide>().timer = 0;
            FriendsOkPanel.SetActive(true);
        
        }
		// The shared back button is hidden here and shown again in OnBackButtonPressed.
		overallBackButton = GameObject.Find ("back_button");

		if (overallBackButton != null) {
			overallBackButton.SetActive(false);
		}
	  
		// With no user in memory the saved details are tried; if none exist the start screen loads
		// and the rest of Start is skipped, so no text is filled and no coroutine is started.
		if (StaticHelper.CurrentUserDetails == null) 
		{
			UserDetails loadedDetails = StaticHelper.LoadUserDetails();
			if (loadedDetails == null)
			{
				overallinterface.LoadLevel("startscreen");
				return;
			}
			else
			{
				StaticHelper.CurrentUserDetails = loadedDetails;
			}
		}

		
		if (StaticHelper.CurrentUserDetails == null) {
			StaticHelper.CurrentUserDetails = StaticHelper.LoadUserDetails ();
		}

		// Admin buttons appear only when IsAdmin has a value that is true; the early-list button
		// is red while the early-show flag is on and green while it is off.
		if(StaticHelper.CurrentUserDetails.IsAdmin != null)
		{
			if(StaticHelper.CurrentUserDetails.IsAdmin.Value == true)
			{
				clearFriendsButton.SetActive(true);
				showFriendListEarlyButton.SetActive(true);

				if(StaticHelper.friends_list_show_early == true)
				{
					showFriendListEarlyButton.GetComponent<Image>().color = Color.red;
				}
				else
				{
					showFriendListEarlyButton.GetComponent<Image>().color = Color.green;
				}
			}
		}

        Name.text = StaticHelper.CurrentUserDetails.FirstName;
        // N0 adds group separators, which are then turned into dots. For example, 12345 becomes
        // "12,345" and then "12.345" under a culture that groups with commas. profile_plus is 0,
        // so it adds nothing.
        Points.text = (StaticHelper.CurrentUserDetails.TotalScore+profile_plus).ToString("N0").Replace(",", ".") + " " + StaticHelper.GetLocText("PROFILE_POINTS");
		trips.text = StaticHelper.GetLocText ("PROFILE_TRIPS1")+" " + StaticHelper.CurrentUserDetails.AmmountOfGamesFinished + " " + StaticHelper.GetLocText ("PROFILE_TRIPS2");
		StartCoroutine("GetRewards");
		StartCoroutine (GetPortrait (0));
    }

    IEnumerator GetRewards()
    {
        GameObject go = Helper.FindInChildren(GameObject.Find("Canvas"), "BannerRewards");
        // Only when a BannerRewards object exists under Canvas does this poll every 0.03 s until
        // rewardsjson is loaded, then show the reward count.
        if (go != null)
        {
            while (rewards_mainscript.rewardsjson == null)
            {
                yield return new WaitForSeconds(0.03f);
            }
            Rewards.text = rewards_mainscript.CountMyRewards().ToString();
            yield return new WaitForSeconds(0.03f);
        }
    }

	void Update ()
	{
		// Starts ApplyImage once savedata is present; because ApplyImage sets ImageLoaded before
		// its first yield, this starts it at most once.
		if (!ImageLoaded && savedata != null) {
			StopCoroutine("ApplyImage");
			StartCoroutine("ApplyImage");
		}
	}

	/// <summary>
	/// Wipes the stored contacts and replaces the in-memory list with an empty one, so
	/// ToFriendList(true) sees an empty list.
	/// </summary>
	public void ClearFriendsListLocal()
	{
		ContactsHelper.ClearLocalContacts ();
		Contacts.ContactsList = new List<Contact>();
	}

	/// <summary>
	/// Flips the admin early-show flag and recolours its button with the same red/green rule as
	/// Start.
	/// </summary>
	public void ToggleButton()
	{
		StaticHelper.friends_list_show_early = !StaticHelper.friends_list_show_early;

		if(StaticHelper.friends_list_show_early == true)
		{
			showFriendListEarlyButton.GetComponent<Image>().color = Color.red;
		}
		else
		{
			showFriendListEarlyButton.GetComponent<Image>().color = Color.green;
		}
	}

	/// <summary>
	/// Waits timer seconds (0 on the first call, 5 on retries from ImageDownloaded), then uses the
	/// cached myprofilepic.jpg if it exists, otherwise requests a download.
	/// </summary>
	IEnumerator GetPortrait (int timer)
	{
		// CreateDirectory does nothing when the folder already exists, so repeating it on each
		// retry is harmless.
		System.IO.Directory.CreateDirectory (Application.persistentDataPath + "/cacheWelberexLarge");
		yield return new WaitForSeconds(timer);
		//try to download new one

		if (!File.Exists (Application.persistentDataPath + "/myprofilepic.jpg")) {
			GetUserImage();
		} else {
			savedata = File.ReadAllBytes(Application.persistentDataPath + "/myprofilepic.jpg");
			StopCoroutine("ApplyImage");
			StartCoroutine("ApplyImage");
		}
        yield return null;
	}

	void GetUserImage()
	{
        string url = (trip_portal.BASEURL.Replace("http", "https")).Replace("localhost:2573", "localhost:44300") + "AccountImage?userId=" + StaticHelper.CurrentUserDetails.Id;
        HTTPRequest request = checkinternet.@get(Helper.HTTP_Logger(url), ImageDownloaded);
        request.Send(); 
	}

	 /// <summary>
	 /// On success the bytes are cached to disk, the myprofilepic key is set, the file is read back
	 /// into savedata and ApplyImage restarts. On a null or failed response the no-internet panel
	 /// shows and GetPortrait runs again after 5 seconds, repeating until the image is loaded.
	 /// </summary>
	 void ImageDownloaded(HTTPRequest req, HTTPResponse resp)
	{
		if (resp != null && resp.IsSuccess)
		{
			File.WriteAllBytes(Application.persistentDataPath + "/myprofilepic.jpg",resp.Data);
			bufferme.SetInt("myprofilepic", 1);
			savedata = File.ReadAllBytes(Application.persistentDataPath + "/myprofilepic.jpg");
			StopCoroutine("ApplyImage");
			StartCoroutine("ApplyImage");
            NoInternetPanel.SetActive(false);
		}
		else
		{
            NoInternetPanel.SetActive(true);
            StartCoroutine(GetPortrait(5));
		}
	}


    /// <summary>
    /// Raises userBlurImage's alpha by 0.01 per frame from 0 until it reaches 0.8, which takes
    /// about 80 frames.
    /// </summary>
    IEnumerator FadeInBackgroundImage1()
    {
        Transparancy = 0;
        while (Transparancy < 0.8f)
        {
            Transparancy += 0.01f;
            userBlurImage.color = new Color(1,1,1, Transparancy);
            yield return null;
        }
    }

    /// <summary>
    /// Cross-fade: each frame lowers the shared Transparancy toward 0, clamped at 0, while
    /// userBlurImage2 rises from 0 to 0.8. The blurred copy replaces the plain background over
    /// about 80 frames.
    /// </summary>
    IEnumerator FadeInBackgroundImage2()
    {
        var Transparancy2 = 0f;
        while (Transparancy2 < 0.8f)
        {
            Transparancy -= 0.01f;
            if (Transparancy < 0)
            {
                Transparancy = 0;
            }
            Transparancy2 += 0.01f;
            userBlurImage.color = new Color(1,1,1, Transparancy);
            userBlurImage2.color = new Color(1,1,1, Transparancy2);
            yield return null;
        }
    }

    /// <summary>
    /// Decodes savedata into a texture and shows it as the avatar and as the fading background. It
    /// then builds a blurred, downscaled copy over several frames and cross-fades that copy in.
    /// </summary>
    IEnumerator ApplyImage()
    {
        // Set before any yield so that Update cannot start a second run in the same frame.
        ImageLoaded = true;
        Texture2D temp = new Texture2D(0,0, TextureFormat.RGB24, false);
        temp.filterMode = FilterMode.Bilinear;
        temp.LoadImage(savedata);

        // Both temp and the blurred texture below are registered with texturestack; only the
        // intermediate scaled copy is destroyed here.
        texturestack.TextureStackAdd(temp, "ProfileEditScript.cs ApplyImage");

        userImage.sprite=Sprite.Create (temp, new Rect (0, 0, temp.width, temp.height), new Vector2 ());

        userBlurImage.sprite = Sprite.Create(temp, new Rect(0, 0, temp.width, temp.height), new Vector2(0f, 0f));

        StopCoroutine("FadeInBackgroundImage1");
        StartCoroutine("FadeInBackgroundImage1");

        //BLUR PART!
        //This is thanks to tips from here: http://answers.unity3d.com/questions/284030/blur-shader.html
        //and the rest from the DownloadAndDecompress.cs script. I hope I did not forget some math stuffs... :D

        float width1 = temp.width;
        float height1 = temp.height;
        // Scales the image so its width becomes 100 and its height keeps the ratio; for example,
        // 400x600 gives multiplier 4 and a 100x150 image, which keeps the blur loop small.
        var multiplier = width1/100;
        width1 /= multiplier;
        height1 /= multiplier;

        Texture2D image = DownloadAndDecompress.ScaleTexture(temp, (int)width1, (int)height1);
        var pixels = image.GetPixels();
        var pixelsCopy = new Color[pixels.Length];

        // 3x3 weights with the largest at the centre; each output pixel is the weighted sum of its
        // neighbourhood, and TextureFilter.GetIndex resolves lookups past the edges.
        var kernel = new float[][] 
        {
            new float[] { 0.07511361f, 0.1238414f,  0.07511361f }, 
            new float[] { 0.1238414f, 0.20418f, 0.1238414f   }, 
            new float[] { 0.07511361f, 0.1238414f,  0.07511361f }
        };
                
        int kernelLenght = kernel.Length;
        int iterations=10;
        int addiblur = 20;
        int indexer = 0;
        int blur = 0;
        // Runs ten passes; each pass reads pixels and writes pixelsCopy.
        for (int t = 0; t < iterations; t++)
        {
            for (int i = 0; i < pixels.Length; i++)
            {
                // Maps a row-major index to coordinates; for example, with width 100, index 250 is
                // x 50, y 2.
                int x = i % (int)width1;
                int y = i / (int)width1;

                var sumColor = new Color(0, 0, 0, 0);
                for (int kY = 0; kY < kernelLenght; kY++)
                {
                    int offsetY = kY - kernelLenght / 2;

                    for (int kX = 0; kX < kernelLenght; kX++)
                    {
                        int offsetX = kX - kernelLenght / 2;
                        sumColor += ((pixels[TextureFilter.GetIndex(x + offsetX, y + offsetY, (int)width1, (int)height1)]) * kernel[kX][kY]);
                    }
                }
                pixelsCopy[i] = sumColor;

                indexer++;
                // Yields after every third of the pixels, so each pass is spread over about three
                // frames instead of stalling one.
                if (indexer == pixels.Length / 3)
                {
                    indexer = 0;
                    yield return null;
                }
            }
            // On passes 0 to 8 the arrays are swapped so the next pass blurs the latest result;
            // the final pass does not swap, which is why pixelsCopy holds the finished image read
            // below.
            if (blur < iterations - 1)
            {
                //FIX DUPLICATE PIXEL DATA - swap array data
                Color[] tmp = pixels;
                pixels = pixelsCopy;
                pixelsCopy = tmp;
            }
            else if (addiblur > 0)
            {
                addiblur -= 1;
            }
            else
            {
                yield return null;
            }
            blur++;
        }
        // Same size as the scaled image, so the pixel array fits SetPixels.
        Texture2D smooth = new Texture2D(image.width, image.height, TextureFormat.RGB24, false);

        smooth.SetPixels(pixelsCopy);
        smooth.Apply();

        texturestack.TextureStackAdd(smooth, "ProfileEditScript.cs ApplyImage Blur");

        userBlurImage2.sprite = Sprite.Create(smooth, new Rect(0, 0, smooth.width, smooth.height), new Vector2(0, 0));
        // FadeInBackgroundImage1 is stopped so it stops raising Transparancy while
        // FadeInBackgroundImage2 lowers it.
        StopCoroutine("FadeInBackgroundImage1");
        StopCoroutine("FadeInBackgroundImage2");
        StartCoroutine("FadeInBackgroundImage2");

        // Only the intermediate scaled texture is freed; temp and smooth stay in use by the
        // sprites.
        Destroy(image);
    }

	public void ToDetails()
	{
		overallinterface.LoadLevel ("ProfileEdit");
	}

	void dialogfinished(bool result)
	{
	}

	/// <summary>
	/// The progress panel shows only when neither contact-list key is stored. Admin buttons are
	/// hidden; if consent was given before, the dialog is skipped, otherwise the confirm dialog
	/// passes its answer to ToFriendList(bool).
	/// </summary>
	public void ToFriendList()
	{
		GlobalAnalytics.LogEvent("MainProfile_FriendsButtonClicked", "", null);

		
		if(bufferme.HasKey("FullContactList") || bufferme.HasKey("EmptyContactList"))
		{
			//No need to ask for permission again. Just go on!
		}
		else
		{
			progress.SetActive(true);
		}
		clearFriendsButton.SetActive(false);
		showFriendListEarlyButton.SetActive(false);

		Debug.Log("Activating screen!");
		if (bufferme.HasKey("FriendsInviteAccepted"))
		{
			ToFriendList(true);
		}
		else
		{
            ConfirmInterface.ShowConfirm(localization.GetTextWithKey("PROFILE_MAIN_FRIEND_CONFIRM", "Would you like to find your friends on Taltano?"), localization.GetTextWithKey("PROFILE_MAIN_FRIEND_ANDROID", "We’ll sync your phone contacts so we can suggest new friends to join Taltano."), new Action<bool>(ToFriendList));
		}
	}

	/// <summary>
	/// Yes records consent and opens the friend list; contacts are loaded and saved first only when
	/// the in-memory list is null or empty and no contactc_0 entry is stored. No hides the progress
	/// panel.
	/// </summary>
	void ToFriendList(bool value)
	{
		if (value)
		{
			GlobalAnalytics.LogEvent("Friends_GetContacts", "Friends_GetContacts", 0);
			bufferme.SetString("FriendsInviteAccepted", "true");

			if(Contacts.ContactsList == null || Contacts.ContactsList.Count == 0)
			{
				if(!bufferme.HasKey("contactc_0"))
				{ //The list is empty. Means we need to get it now!
					StartCoroutine(loadContacts());
				}
				else
				{
					overallinterface.LoadLevel("Profile_Friend_List");	
				}
			}
			else
			{
				overallinterface.LoadLevel("Profile_Friend_List");
			}
		}
		else
		{
			progress.SetActive(false);
		}
	}

	IEnumerator Loading ()
	{
		message = "Loading next scene";
		Debug.Log("Loading complete");

		overallinterface.LoadLevel("Profile_Friend_List");
		yield return null;
	}

	/// <summary>
	/// The short wait lets at least one frame render with the progress panel active, before the
	/// contact load and save run and Loading opens the friend list scene.
	/// </summary>
	IEnumerator loadContacts()
	{
        yield return new WaitForSeconds(0.01f);
		Contacts.LoadContactList();
		ContactsHelper.SaveContacts(Contacts.ContactsList);
		StartCoroutine(Loading());
	}

	void OnDestroy()
	{
        if (inner_texture != null)
        {
            Destroy(inner_texture);
        }
	}

	void LoadContactsThread()
	{
		if (Contacts.ContactsList.Count != 0) {
			//if we have a contact list from before we know they went away from this page and was loading contacts at the moment so load them now that
			//the async operation is finished with
			Contacts.LoadContactList();
		}
	}

	/// <summary>
	/// Restores the shared back button hidden in Start, then opens GameList through the overall
	/// interface instance if one exists, otherwise through the static loader.
	/// </summary>
	public void OnBackButtonPressed()
	{
		if (overallBackButton != null) {
			overallBackButton.SetActive(true);
		}

		overallinterface over = overallinterface.Get_overall ();
		if (over) {
			over.OpenScene("GameList");
		} else {
			overallinterface.LoadLevel("GameList");
		}
	}

	/// <summary>
	/// While either contact-list key is stored, the black texture is drawn one pixel past each
	/// screen edge so no border gap shows.
	/// </summary>
	void OnGUI()
	{
        if (bufferme.HasKey("FullContactList") || bufferme.HasKey("EmptyContactList"))
        {
            GUI.depth = 0;
            GUI.DrawTexture(new Rect(-1, -1, Screen.width + 2, Screen.height + 2), inner_texture);
		}
	}
	
}
