/*
 * Builds the challenge selection map screen. Awake resets shared game flags and loads a
 * location-identifier prefab or a plain overlay. Only in the plain case does it go on to set up
 * the map: it starts the LoadBgImage coroutine, then calls FillGameDetails, which reads the
 * challenge routes, spawns one button per challenge and the path dots, and places both on the
 * route's point list. The coroutine yields while loading the map image, so by the time it styles
 * the buttons FillGameDetails has filled challengeobjects and nchallengeobjects. The coroutine
 * then loads images and audio from the persistent data folder, sets each button's look from its
 * challenge state, scales children to stay the same size on screen, and plays audio. OnDestroy
 * frees the textures and clips it created.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Xml;

public class game_challengemap : MonoBehaviour
{

	/// <summary>
	/// audioSource plays the map audio and is also created when only hint audio exists, so
	/// OnDestroy can stop it; audioSourcehint is a separate source used only for the delayed hint
	/// sound.
	/// </summary>
	AudioSource audioSource;
	AudioClip currentaudio;
	AudioSource audioSourcehint;
	AudioClip HintFoundAudio;
	
	float BorderEdge = 0.25f;
	GameObject bgpicture;
	GameObject midpicture;
	GameObject topimage;
	GameObject mask;
	GameObject clone;
	GameObject dotsprite;
	
	Texture2D texturebgpicture;
	Texture2D texturemidpicture;
	/// <summary>
	/// Holds overlay textures loaded by LoadBgImage. It starts with 10 slots and doubles when full;
	/// only the first ntextureall entries are filled and destroyed in OnDestroy.
	/// </summary>
	Texture2D[] textureall = new Texture2D[10];
	
	/// <summary>
	/// Number of routes handled so far by FillGameDetails, used as the index into the per-route
	/// arrays below.
	/// </summary>
	int nchallengepaths;
	int ntextureall;
	int nofroutes;
	/// <summary>
	/// Count of spawned challenge buttons and the running index into the per-challenge arrays;
	/// FillGameDetails resets it before its second pass.
	/// </summary>
	int nchallengeobjects;
	
	/// <summary>
	/// Per-route arrays are indexed by nchallengepaths and per-challenge arrays by
	/// nchallengeobjects, with room for 100 entries each.
	/// </summary>
	string[] challengepaths = new string[100];
	int[] nr_of_challenges = new int[100];
	float[] challengewidth = new float[100];
	float[] challengeheight = new float[100];
	bool[] myfixedorders = new bool[100];
	string[] challengeobjectspath = new string[100];
	double[] challengeobjectdistance = new double[100];

	bool IgnoreAll;
	
	private overallinterface overall;

    Camera mycam;

    Vector3 leftbottom;
    Vector3 righttop;
    float screenratio;
	
	
	Vector3 startimageposition;
	Vector3 endimageposition;
	/// <summary>
	/// Button instance for each challenge, in route order across all routes. It is static, so other
	/// classes can reach the current map's buttons.
	/// </summary>
	public static GameObject[] challengeobjects = new GameObject[100];
	
	/// <summary>
	/// World positions of the first challenge button on the first route and of the last point of a
	/// route's path, recorded while FillGameDetails lays out the routes.
	/// </summary>
	public static Vector3 globalstartimageposition;
	public static Vector3 globalendimageposition;
	
	
	/// <summary>
	/// Overlay objects built from ChallengeMapImage_1 and ChallengeMapImage_2. If no overlay has an
	/// XML layout file, they are moved onto the start and end positions.
	/// </summary>
	GameObject ontop1 = null;
	GameObject ontop2 = null;
	GameObject externalmask = null;
	GameObject circlemask = null;


	void Awake()
	{
		// Marks that a game screen is open, then clears leftover flags from earlier screens: the
		// challenge timer, stored keys and the current challenge number.
		overallinterface.IamInAGame = true;
		Helper.DebugAwake ("Awake " + this.GetType ().ToString (), null);
		
		overall = overallinterface.GetOver ().GetComponent<overallinterface> ();
		overall.DestackClean ("game_challengemap");
		bufferme.DeleteKey ("JumpBackToLeaderBoard");
		game_button_takepicture.Clean ();
        timer_timer.ChallengeTimerIsOn = false;
        bufferme.DeleteKey("game_entermail_special");
        bufferme.DeleteKey("treasure_hunt_done");
        StaticHelper.CurrentChallengeNumber = string.Empty;

		GameObject topanchor	   	= GameObject.Find ("topanchor");
		GameObject bottomanchor	   	= GameObject.Find ("bottom_anchor");
		GameObject scrollitempanel 	= GameObject.Find ("scrollitem");
		GameObject mapcanvas	   	= GameObject.Find ("MapCanvas");
		if (game_scrollchallengemap.ShowEOGReward ()) {
		}
		GameObject rootanchor = overallinterface.GetRootAttach ();
		GameObject inst;
		bool locationident = false;
		// Picks the identifier prefab from the configured type. AlphaNumericCode and NumericCode
		// share the manual-entry prefab, and any other value, including empty, loads
		// NoLocationIdentifier.
		switch (overallinterface.LocationIdentifierType) {
		case "QRCode":
			inst = (GameObject)Instantiate (Resources.Load ("Scene_Parts/LocationIdentifierQRCode", typeof(GameObject)));
			locationident = true;
			game_enterpoi.editfield = null;
			break;
		case "BarCode":
			inst = (GameObject)Instantiate (Resources.Load ("Scene_Parts/LocationIdentifierBarCode", typeof(GameObject)));
			locationident = true;
			game_enterpoi.editfield = null;
			break;
		case "AlphaNumericCode":
			inst = (GameObject)Instantiate (Resources.Load ("Scene_Parts/LocationIdentifierManualCode", typeof(GameObject)));
			locationident = true;
			game_enterpoi.editfield = null;
			break;
		case "NumericCode":
			inst = (GameObject)Instantiate (Resources.Load ("Scene_Parts/LocationIdentifierManualCode", typeof(GameObject)));
			locationident = true;
			game_enterpoi.editfield = null;
			break;
		case "NFCCode":
			inst = (GameObject)Instantiate (Resources.Load ("Scene_Parts/LocationIdentifierNFCCode", typeof(GameObject)));
			locationident = true;
			game_enterpoi.editfield = null;
			break;
		default:
			inst = (GameObject)Instantiate (Resources.Load ("Scene_Parts/NoLocationIdentifier", typeof(GameObject)));
			game_enterpoi.editfield = null;
			break;
		}

		// Strips Unity's "(Clone)" suffix so the instance keeps the prefab's name, then attaches
		// it under the shared root.
		inst.name = inst.name.Replace ("(Clone)", string.Empty);
		inst.transform.SetParent (rootanchor.transform);
		
		// An identifier screen replaces the map, so the map's anchors and panels are hidden and
		// Awake returns. LoadBgImage and FillGameDetails are then never started.
		if (locationident) {
			if (topanchor != null) {
				topanchor.SetActive (false);
			}
			if (bottomanchor != null) {
				bottomanchor.SetActive (false);
			}
			if (scrollitempanel != null) {			
				scrollitempanel.SetActive (false);
			}
			if (mapcanvas != null) {			
				mapcanvas.SetActive (false);
			}			
			return;
		}
		ontop1 = null;
		ontop2 = null;
        mycam = GameObject.Find("Main Camera").GetComponent<Camera>();
        // Screen corners converted to world space. LoadBgImage uses their vertical distance to
        // make the map exactly as tall as the visible area.
        leftbottom = mycam.ScreenToWorldPoint(Vector3.zero);
        righttop = mycam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
        screenratio = (float)Screen.width /  (float)Screen.height;
		
        bufferme.SetInt("facebookjustgoback", 1);
		bufferme.DeleteKey ("infooverlay");
		bufferme.DeleteKey ("gameoverdisplay");
        StaticHelper.DisableButtonswapUpdate = false;
		bufferme.DeleteKey ("photogamestarted");
        bufferme.DeleteKey("photochallengeon");
        bufferme.DeleteKey ("phototaken");
        bufferme.DeleteKey ("treasure_hunt");
        bufferme.DeleteKey ("treasurehint");
		// The end-of-game quit flag is read once and cleared, and the map is not built for this
		// visit.
		if (game_scrollchallengemap.QuittingEndOfGame) {
			IgnoreAll = true;
			game_scrollchallengemap.QuittingEndOfGame = false;
			return;
		} 
		
		
		bgpicture = GameObject.Find ("bgpicture");
		midpicture = GameObject.Find ("midimage");
		externalmask = GameObject.Find("externalmask");
		circlemask = GameObject.Find("circlemask");

		// The score colour is replaced straight away by opaque black, so both masks are always
		// tinted opaque black.
		Color colorje = overallinterface.ScoreLabelColor;
        colorje = Color.black;
        colorje.a = 1f;

		
		externalmask.GetComponent<tk2dSprite>().color = colorje;
		
		if (circlemask != null) {
			tk2dSlicedSprite tk2dcirclemask = circlemask.GetComponent<tk2dSlicedSprite>();
			if (tk2dcirclemask != null) {
				tk2dcirclemask.color = colorje;
			}
		}
		
		topimage = GameObject.Find ("topimage");
		
		
		
		
		// Finds the template objects inside the scroll item: the button template (clone) and the
		// path dot (dotsprite). They are hidden here and only copies are shown.
		mask = Helper.FindInChildren (GameObject.Find ("scrollitem"), "mask");
		clone = Helper.FindInChildren (GameObject.Find ("scrollitem"), "item");
		dotsprite = Helper.FindInChildren (GameObject.Find ("scrollitem"), "dotsprite");
		
		dotsprite.SetActive(false);
		
		clone.SetActive (false);
		// StartCoroutine runs LoadBgImage until its first yield. FillGameDetails then runs before
		// the coroutine resumes, so the buttons exist before the coroutine styles them.
		StartCoroutine (LoadBgImage ());
		StartCoroutine(RemoveAfterTime());
		FillGameDetails ();

		GameObject rulebar = (GameObject)Instantiate (Resources.Load ("Scene_Parts/GameBoardOverlay", typeof(GameObject)));
		rulebar.name = rulebar.name.Replace ("(Clone)", string.Empty);

		rulebar.transform.SetParent (overallinterface.GetRootAttach().transform);
        
		Helper.DebugAwake ("Awake " + this.GetType ().ToString (), null);
	}
	
	IEnumerator RemoveAfterTime() {
		yield return new WaitForSeconds(3);
	}
	
	
	void Start ()
	{
		// Writes pending PlayerPrefs to disk and resets the storyboard's shared state on the first
		// frame.
		PlayerPrefs.Save ();
		game_storyboard.ResetMyGlobalState();	
	}
	
	/// <summary>
	/// Textures and audio clips created at runtime are not freed when the scene object goes away,
	/// so they are destroyed here explicitly.
	/// </summary>
	void OnDestroy ()
	{
		if (texturebgpicture != null) {
			Object.Destroy (texturebgpicture);
		}
		if (texturemidpicture != null) {
			Object.Destroy (texturemidpicture);
		}
		for (int ptr = 0; ptr < ntextureall; ptr++) {
			Object.Destroy (textureall [ptr]);
		}
		if (currentaudio != null) {
			audioSource.Stop();
            Object.Destroy(currentaudio);
		}
		if (HintFoundAudio != null) {
			audioSource.Stop();
            Object.Destroy(HintFoundAudio);
		}
	}
	
	// Functions/Enums
	
	IEnumerator  LoadBgImage ()
	{
		// Set when any overlay image has an XML layout. If none has, ontop1 and ontop2 are placed
		// from the route path instead.
		bool xmlfilesexist = false;
		float x_ratio_multiplier = 1.0f;
		float y_ratio_multiplier = 1.0f;
		
		//Finding png or jpg 'challengemapbackground'
		string path = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/" + overallinterface.currentgamechallengedir;
		path = path.Replace ("\\", "/");
		WWW localwww = null;
		string temppath;
		// Walks up from the challenge folder toward the game root and uses the first folder that
		// has ChallengeMapBackground, preferring .jpg over .png. For root/Game/A/B it checks A/B,
		// then A; the game root itself is not checked.
		while (path != Application.persistentDataPath + "/" + overallinterface._CURRENTGAME) {
			temppath = path + "/ChallengeMapBackground";
			if (File.Exists (temppath + ".jpg")) {
				// The empty texture only records that a file was found. It is destroyed and
				// replaced by the texture the WWW request decodes.
				texturebgpicture =  new Texture2D (0, 0, TextureFormat.RGB24, false);
				localwww = new WWW ("file://" + temppath.Replace(" ", "%20") + ".jpg");
			} else if (File.Exists (temppath + ".png")) {
				texturebgpicture =  new Texture2D (0, 0, TextureFormat.ARGB32, false);
				localwww = new WWW ("file://" + temppath.Replace(" ", "%20") + ".png");
			}
			if (texturebgpicture != null) {
				yield return localwww;
				Object.Destroy (texturebgpicture);
				texturebgpicture = localwww.textureNonReadable;
				bgpicture.GetComponent<Renderer>().material.SetTexture("_MainTex", texturebgpicture);
				break;
			}
			path = path.Substring (0, path.LastIndexOf ("/"));
		}

		//Finding png or jpg 'challengemap'
		path = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/" + overallinterface.currentgamechallengedir;
		path = path.Replace ("\\", "/");
		while (path != Application.persistentDataPath + "/" + overallinterface._CURRENTGAME) {
			temppath = path + "/ChallengeMap";
			if (File.Exists (temppath + ".jpg")) {
				texturemidpicture =  new Texture2D (0, 0, TextureFormat.RGB24, false);
				localwww = new WWW ("file://" + temppath.Replace(" ", "%20") + ".jpg");
			} else if (File.Exists (temppath + ".png")) {
				texturemidpicture =  new Texture2D (0, 0, TextureFormat.ARGB32, false);
				localwww = new WWW ("file://" + temppath.Replace(" ", "%20") + ".png");
			}
			if (texturemidpicture != null) {
				yield return localwww;
				Object.Destroy (texturemidpicture);
				texturemidpicture = localwww.textureNonReadable;
				midpicture.GetComponent<Renderer>().material.SetTexture("_MainTex", texturemidpicture);
				break;
			}
			path = path.Substring (0, path.LastIndexOf ("/"));
		}
		
		float buttonsizemultiplier = 1.0f;
		// Scales the map to the screen's world height while keeping the image's aspect ratio. For
		// a 2048x1024 image and a world height of 10, the scale becomes 20 by 10.
		float ratio = (float)texturemidpicture.width / (float)texturemidpicture.height;
		Vector3 myvec;
		myvec = midpicture.transform.localScale;
		myvec.y = Mathf.Abs (leftbottom.y - righttop.y);
		myvec.x = ratio * myvec.y;

		// With no borders and MapId set, the map shrinks to 80% and its screenlimits child grows
		// by 1.25, so that child keeps its full size (0.8 × 1.25 = 1).
		if (overallinterface.CurrentChallengeMapType == overallinterface.challengemaptype.noborders) {
			if (overallinterface.MapId == true) {
				midpicture.transform.localScale = myvec * 0.8f;
				GameObject screenlimits = Helper.FindInChildren(midpicture, "screenlimits");
				Vector3 tempvec = new Vector3(1.25f, 1.25f, 1.25f);
				screenlimits.transform.localScale = tempvec;
			} else {
				midpicture.transform.localScale = myvec;
			}
		}
		else {
            midpicture.transform.localScale = myvec;
		}

		// These factors cancel the map's own scale for its children. Map x scale is ratio·h, and
		// child local x is multiplied by 1.2/ratio/h, so the child's world width is 1.2 × its
		// local width, whatever the map's size. For y: h · 1.2/h = 1.2.
		x_ratio_multiplier = 1.2f / ratio / myvec.y;
		y_ratio_multiplier = 1.2f / myvec.y;
		
		// Doubles the stored button width and height values in the resize loop after the buttons
		// are styled.
		buttonsizemultiplier = 2.0f;
		
		
		//Cycling through all ontop1, ontop2, etc. images of challengemapimages dir
		path = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/" + overallinterface.currentgamechallengedir + "/ChallengeMapImages/";
		temppath = path + "ChallengeMapImage_";
		// Overlays are numbered from 1. When start and end images are hidden, numbering starts at
		// 3, so images 1 and 2 are skipped. The loop stops at the first number with no jpg or png
		// file.
		int counter = 1;
		if (overallinterface.ShowStartEndImages == false) {
			counter = 3;
		}
		bool neverfoundtopimage = true;
		Vector2 mytexels = new Vector2 (0f, 0f);

		//Getting jpg or png file
		string realpath = overallinterface.GetRightImageFile (path, "ChallengeMapImage_" + counter);
		GameObject go = null;
        while (realpath != string.Empty) {
	
			// The first overlay reuses topimage itself, and each later one is a copy of it.
			if (go != null)
				go = Instantiate (topimage);
			else 
				go = topimage;

			go.name = "ontop" + counter;
			
			if (counter == 1) {
				ontop1 = go;
			}
			if (counter == 2) {
				ontop2 = go;
			}

			go.transform.SetParent (midpicture.transform);
			if (realpath.Contains (".jpg")) {
				// The layout XML has the same name as the image. If the name has neither
				// extension, temppath keeps its previous value.
				temppath = realpath.Replace (".jpg", ".xml");
			}
			if (realpath.Contains (".png")) {
				temppath = realpath.Replace (".png", ".xml");
			}

			float posx = 0;
			float posy = 0;
			float origwidth = 1024.0f;
			if (File.Exists (temppath)) {
				//LOAD XML FILE WITH POSITION
				xmlfilesexist = true;
				string mypath = File.ReadAllText (temppath);
				XmlDocument xmlDoc = new XmlDocument ();
				xmlDoc.LoadXml (mypath);
				XmlNode rootnode = xmlDoc.SelectSingleNode ("ChallengeMapImageAndLayout/LayoutOnChallengeMap");
				string centerlocation = rootnode.Attributes.GetNamedItem ("CenterLocation").Value;
				string[] mysplit = centerlocation.Split (',');
				float.TryParse (mysplit [0], out posx);
				float.TryParse (mysplit [1], out posy);
				string imagewidth = rootnode.Attributes.GetNamedItem ("ImageWidth").Value;
				float.TryParse (imagewidth, out origwidth);
			}

			// Converts the XML centre, in pixels of ImageWidth (default 1024), to local map
			// coordinates from -0.5 to 0.5 with y flipped. Both axes divide by the width. For
			// 512,256 at width 1024 the result is (0, 0.25); with no XML it is (-0.5, 0.5), the
			// top-left corner.
			posx = posx / origwidth - 0.5f;
			posy = -posy / origwidth + 0.5f;
			
			myvec = new Vector3 (0, 0, 0);
			
			myvec.x = posx;
			myvec.y = posy;
			myvec.z = -0.1f;
			
			go.transform.localPosition = myvec;
						
//			jpg of png image
			if (ntextureall >= textureall.Length) {
				System.Array.Resize (ref textureall, textureall.Length * 2);
			}
			if (realpath.Contains (".jpg")) {
				textureall [ntextureall] = new Texture2D (0, 0, TextureFormat.RGB24, false);
				localwww = new WWW ("file://" + realpath.Replace (" ", "%20"));
			} else if (realpath.Contains (".png")) {
				textureall [ntextureall] = new Texture2D (0, 0, TextureFormat.ARGB32, false);
				localwww = new WWW ("file://" + realpath.Replace (" ", "%20"));
			}
			if (textureall [ntextureall] != null) {
				yield return localwww;
				neverfoundtopimage = false;
				Object.Destroy (textureall [ntextureall]);
				textureall [ntextureall] = localwww.textureNonReadable;
				textureall [ntextureall].wrapMode = TextureWrapMode.Clamp;
				
				mytexels = textureall [ntextureall].texelSize;
				
				
				go.GetComponent<Renderer>().material.SetTexture ("_MainTex", textureall [ntextureall]);
			}
			// texelSize.x is 1/width, so this is always 1/300. Every overlay gets a base width of
			// about 0.333 before correction, whatever its pixel size. For a 600x300 image: x
			// 0.333, y 0.167, then world width about 0.4 after the 1.2 factor.
			float texelmultiplier = mytexels.x * ((float)textureall [ntextureall].width / 300.0f);
			
			ratio = (float)textureall [ntextureall].height /
					(float)textureall [ntextureall].width;
			
			myvec.x = texelmultiplier * 100;
			myvec.y = myvec.x * ratio;
			myvec.z = 0.3f;
			
			myvec.x = myvec.x * x_ratio_multiplier;
			myvec.y = myvec.y * y_ratio_multiplier;
			
			go.transform.localScale = myvec;
			
			ntextureall++;
			counter++;
			
			realpath = overallinterface.GetRightImageFile (path, "ChallengeMapImage_" + counter);
		}
		
		if (neverfoundtopimage)
			topimage.SetActive (false);
	
		GameObject clostesobject = null;
		
		// Clears the NextOpened_ marker for the current game code before the challenge states are
		// applied.
		bufferme.DeleteKey ("NextOpened_" + bufferme.GetString ("current_gamecode"));
		for (int ptr = 0; ptr < nchallengeobjects; ptr++) {
			Texture2D mytexture = null;
			string whatisit = string.Empty;
			Vector3 myscale;
			int howitstouched = 0;
			// Each button keeps only the child that matches its challenge state, with a behaviour
			// attached, and the other children are removed. DestroyImmediate is needed because the
			// resize loop below finds children by name and checks for null. An ordinary Destroy
			// would still leave them in place within this frame.
			switch (trip_portal.ChallengeState (ptr)) {
			case 0: //inaccessible
				Helper.FindInChildren (challengeobjects [ptr], "lockeditem").SetActive (true);
				Helper.FindInChildren (challengeobjects [ptr], "lockeditem").AddComponent<InaccessibleChallengeScript> ();
				Object.DestroyImmediate (Helper.FindInChildren (challengeobjects [ptr], "flash"));
				Object.DestroyImmediate (Helper.FindInChildren (challengeobjects [ptr], "unlockeditem"));
				Object.DestroyImmediate (Helper.FindInChildren (challengeobjects [ptr], "completeditem"));
				
				howitstouched = 1;
				break;
			case 1: //unlocked
				Object.DestroyImmediate (Helper.FindInChildren (challengeobjects [ptr], "lockeditem"));
				Object.DestroyImmediate (Helper.FindInChildren (challengeobjects [ptr], "flash"));
				
				Helper.FindInChildren (challengeobjects [ptr], "unlockeditem").SetActive (true);
				Helper.FindInChildren (challengeobjects [ptr], "unlockeditem").AddComponent<game_button_selectchallenge> ();
				Object.DestroyImmediate (Helper.FindInChildren (challengeobjects [ptr], "completeditem"));
				
				howitstouched = 2;
				break;
			case 2: //completed
				Object.DestroyImmediate (Helper.FindInChildren (challengeobjects [ptr], "lockeditem"));
				Object.DestroyImmediate (Helper.FindInChildren (challengeobjects [ptr], "flash"));
				Object.DestroyImmediate (Helper.FindInChildren (challengeobjects [ptr], "unlockeditem"));
				
				Helper.FindInChildren (challengeobjects [ptr], "completeditem").SetActive (true);
				Helper.FindInChildren (challengeobjects [ptr], "completeditem").AddComponent<game_button_selectchallenge> ();
				
				howitstouched = 0;
				break;
			case 3: //reknowed
				Object.DestroyImmediate (Helper.FindInChildren (challengeobjects [ptr], "lockeditem"));
				Object.DestroyImmediate (Helper.FindInChildren (challengeobjects [ptr], "flash"));
				Object.DestroyImmediate (Helper.FindInChildren (challengeobjects [ptr], "unlockeditem"));
				
				Helper.FindInChildren (challengeobjects [ptr], "completeditem").SetActive (true);
				Helper.FindInChildren (challengeobjects [ptr], "completeditem").AddComponent<game_button_selectchallenge> ();
				
				howitstouched = 0;
				break;
			}
			// Picks the image file for the state: done for states 2 and 3, locked for 0, unlocked
			// for 1. Only the .jpg file is tried, then the unlocked name with a capital L in
			// "UnLocked".
			path = challengeobjectspath [ptr];
			path = path.Replace ("\\", "/");
			mytexture = null;
			switch (howitstouched) {
			case 0:
				temppath = path + "/ChallengeMapButtonDone";
				whatisit = "completeditem";
				break;
			case 1:
				temppath = path + "/ChallengeMapButtonLocked";
				whatisit = "lockeditem";
				break;
			case 2:
				temppath = path + "/ChallengeMapButtonUnlocked";
				whatisit = "unlockeditem";
				break;
			case 3:
				temppath = path + "/ChallengeMapButtonUnlocked";
				whatisit = "flash";
				break;
			}
			mytexture = texturestack.LoadTextureStackFile (temppath + ".jpg", true);
			if (mytexture == null && temppath.Contains ("ChallengeMapButtonUnlocked")) {
				temppath = temppath.Replace ("ChallengeMapButtonUnlocked", "ChallengeMapButtonUnLocked");
				mytexture = texturestack.LoadTextureStackFile (temppath + ".jpg", true);
			}
			
			float ratiodx = 1f;
			// Sets the image on the kept child and sets its x scale to its y scale times the
			// image's aspect ratio. For a 150x75 image, x becomes 2 × y. With no image the ratio
			// stays 1.
			if (mytexture != null) {
				ratiodx = (float)mytexture.width / (float)mytexture.height;
				
				Helper.FindInChildren (challengeobjects [ptr], whatisit).GetComponent<Renderer>().material.SetTexture ("_MainTex", mytexture);
				myscale = Helper.FindInChildren (challengeobjects [ptr], whatisit).transform.localScale;
				myscale.x = myscale.y * ratiodx;
				Helper.FindInChildren (challengeobjects [ptr], whatisit).transform.localScale = myscale;
		
				switch (howitstouched) {
				case 0:
					Helper.FindInChildren (challengeobjects [ptr], whatisit).GetComponent<Renderer>().material.SetTexture ("_MainTex", mytexture);
					ratiodx = (float)mytexture.width / (float)mytexture.height;
					break;
				case 1:
					Helper.FindInChildren (challengeobjects [ptr], whatisit).GetComponent<Renderer>().material.SetTexture ("_MainTex", mytexture);
					ratiodx = (float)mytexture.width / (float)mytexture.height;
					break;
				case 2:
					Helper.FindInChildren (challengeobjects [ptr], whatisit).GetComponent<Renderer>().material.SetTexture ("_MainTex", mytexture);
					ratiodx = (float)mytexture.width / (float)mytexture.height;
					break;
				case 3:
					Helper.FindInChildren (challengeobjects [ptr], whatisit).GetComponent<Renderer>().material.SetTexture ("_MainTex", mytexture);
					ratiodx = (float)mytexture.width / (float)mytexture.height;
					break;
				}
			}
			myscale = Helper.FindInChildren (challengeobjects [ptr], whatisit).transform.localScale;
			myscale.x = myscale.y * ratiodx;
			Helper.FindInChildren (challengeobjects [ptr], whatisit).transform.localScale = myscale;
		
			path = path.Substring (0, path.LastIndexOf ("/"));
			// Gives each unlocked button its index as Id. The first unlocked button in a
			// fixed-order route, across all routes, wobbles and becomes the forced first available
			// challenge. Its z moves from the spawn value of -0.2 to -0.2836.
			int touchme = trip_portal.ChallengeState (ptr);
			switch (touchme) {
			case 0:
				break;
			case 1:
				challengeobjects [ptr].GetComponentInChildren<game_button_selectchallenge> ().Id = ptr;
				if (myfixedorders [ptr] && clostesobject == null) {
					Helper.FindInChildren (challengeobjects [ptr], "unlockeditem").AddComponent<wobblesizechallengemap> ();
					clostesobject = Helper.FindInChildren (challengeobjects [ptr], "unlockeditem");
					game_scrollchallengemap.ForcedFirstAvailableChallenge = ptr;
				}
				Vector3 mypos = challengeobjects [ptr].transform.localPosition;
				mypos.z = -0.2836f;
				challengeobjects [ptr].transform.localPosition = mypos;
				break;
			case 2:
				break;
			case 3:
				break;
			}
		}
		// The button template is removed only now, after FillGameDetails has copied it for every
		// challenge.
		Object.DestroyImmediate (clone);

		//Resizing all elements
		for (int ptr = 0; ptr < nchallengeobjects; ptr++) {
			float myfloat = bufferme.GetFloat ("challangebuttonwidth" + ptr);
			float myfloat2 = bufferme.GetFloat ("challangebuttonheight" + ptr);
			
			myfloat *= buttonsizemultiplier;
			myfloat2 *= buttonsizemultiplier;
			
			bufferme.SetFloat ("challangebuttonwidth" + ptr, myfloat);
			bufferme.SetFloat ("challangebuttonheight" + ptr, myfloat2);
			
			go = Helper.FindInChildren (challengeobjects [ptr], "completeditem");
			if (go != null) {
				myvec = go.transform.localScale;
				myvec.x = myvec.x * x_ratio_multiplier;
				myvec.y = myvec.y * y_ratio_multiplier;
				go.transform.localScale = myvec;
			}
			go = Helper.FindInChildren (challengeobjects [ptr], "lockeditem");
			if (go != null) {
				myvec = go.transform.localScale;
				myvec.x = myvec.x * x_ratio_multiplier;
				myvec.y = myvec.y * y_ratio_multiplier;
				go.transform.localScale = myvec;
			}
			go = Helper.FindInChildren (challengeobjects [ptr], "unlockeditem");
			if (go != null) {
				myvec = go.transform.localScale;
				myvec.x = myvec.x * x_ratio_multiplier;
				myvec.y = myvec.y * y_ratio_multiplier;
				go.transform.localScale = myvec;
			}
			go = Helper.FindInChildren (challengeobjects [ptr], "flash");
			if (go != null) {
				myvec = go.transform.localScale;
				myvec.x = myvec.x * x_ratio_multiplier;
				myvec.y = myvec.y * y_ratio_multiplier;
				go.transform.localScale = myvec;
			}
		}

		yield return null;
		
		// Without any XML layout, the start and end overlays take the positions FillGameDetails
		// recorded for the first challenge and the path's last point. Their z is left unchanged.
		if (xmlfilesexist == false) {
            
			if (ontop1 != null) {
				Vector3 temp = ontop1.transform.localPosition;
				temp.x = startimageposition.x;
				temp.y = startimageposition.y;
				ontop1.transform.localPosition = temp;
			}
			if (ontop2 != null) {
				Vector3 temp = ontop2.transform.localPosition;
				temp.x = endimageposition.x;
				temp.y = endimageposition.y;
				ontop2.transform.localPosition = temp;
			}
		}
		
        mask.SetActive (false);

        // The map audio plays as soon as it loads. The hint clip is only loaded here, and an
        // AudioSource is added anyway so that OnDestroy can stop it.
        if (overallinterface.GetAudioFileName("ChallengeMapAudio", null) != string.Empty)
        {
            localwww = new WWW("file://" + overallinterface.GetAudioFileName("ChallengeMapAudio", null).Replace(" ", "%20"));
			yield return localwww;
			currentaudio = localwww.GetAudioClip (false);
            audioSource = gameObject.AddComponent<AudioSource>();
            audioSource.clip = currentaudio;
            audioSource.Play();
        }

        if (overallinterface.GetAudioFileName("HintFoundAudio", null) != string.Empty)
        {
            localwww = new WWW("file://" + overallinterface.GetAudioFileName("HintFoundAudio", null).Replace(" ", "%20"));
            yield return localwww;
			HintFoundAudio = localwww.GetAudioClip (false);

            if (audioSource == null)
            {
                audioSource = gameObject.AddComponent<AudioSource>();
            }
        }


		
		// After half a second, a pending PlayHintSound flag is used up and the hint clip plays on
		// its own source.
		float waittime = 0.5f;
		yield return new WaitForSeconds(waittime);
		if (bufferme.HasKey ("PlayHintSound")) {
			bufferme.DeleteKey ("PlayHintSound");
			audioSourcehint = gameObject.AddComponent<AudioSource>();
            audioSourcehint.clip = HintFoundAudio;
            audioSourcehint.Play();
		}
	}
	
	// PERSONAL FUNCTIONS
	
	private void FillGameDetails ()
	{
		// Reads the loaded game's routes in two passes. The first stores button size settings per
		// challenge index. The second spawns buttons and path dots for each route and places them
		// on that route's point list.
		int challengeroutenr = 1;
		nchallengeobjects = 0;
		int lastchallengeidx = 0;
		overallinterface.LoadRealGameDetails ();

		//Setting default size of new button elements
		int counter = 0;
		// Defaults for index 0, which matter when no challenge exists or its ChallengeMapButtons
		// node is missing. In that case MinScale and MaxScale are not written for the index.
		bufferme.SetFloat ("challangebuttonminscale" + counter, 1f);
		bufferme.SetFloat ("challangebuttonmaxscale" + counter, 1000f);
		bufferme.SetFloat ("challangebuttonwidth" + counter, 1f);
		bufferme.SetFloat ("challangebuttonheight" + counter, 1f);
		
		bool firsttime = true;
		
		counter = -1;
		//Used to set the size of the 'challengebutton' Prefab elements
		foreach (XmlNode node in overallinterface.challengeroutes) {
			foreach (XmlNode node2 in node.SelectSingleNode("Challenges")) {
				counter++;
				nchallengeobjects ++;
				// firsttime is never cleared, so every challenge on every route gets its size
				// entries.
				if (firsttime == true) {
					
					XmlNode selectsizenode = null;
					try {
						selectsizenode = node2.SelectSingleNode("ChallengeMapButtons");
					} catch {
						selectsizenode = null;
					}
					if (selectsizenode != null) {
						string mystring;
						float myfloat;
						mystring = overallinterface.GetMyValueFromRootNode ("Width", selectsizenode);
						if (mystring == string.Empty) {
							myfloat = 75;
						} else {
							float.TryParse (mystring, out myfloat);					
						}
						// Width and height are stored relative to 75 pixels: 150 gives 2.0, and an
						// empty value gives 1.0. A value that fails to parse becomes 0.
						myfloat = myfloat / 75;
						bufferme.SetFloat ("challangebuttonwidth" + counter, myfloat);
						mystring = overallinterface.GetMyValueFromRootNode ("Height", selectsizenode);
						if (mystring == string.Empty) {
							myfloat = 75;
						} else {
							float.TryParse (mystring, out myfloat);					
						}
						myfloat = myfloat / 75;
						bufferme.SetFloat ("challangebuttonheight" + counter, myfloat);
						mystring = overallinterface.GetMyValueFromRootNode ("MinScale", selectsizenode);
						if (mystring == string.Empty) {
							myfloat = 1;
						} else {
							float.TryParse (mystring, out myfloat);					
						}
						bufferme.SetFloat ("challangebuttonminscale" + counter, myfloat);
						mystring = overallinterface.GetMyValueFromRootNode ("MaxScale", selectsizenode);
						if (mystring == string.Empty) {
							myfloat = 1000f;
						} else {
							float.TryParse (mystring, out myfloat);
							// MaxScale above 1 is reduced to a fifth of its excess: 6 becomes 1 +
							// 5/5 = 2. An empty value stores 1000.
							if (myfloat > 1.0f) {
								myfloat = 1.0f + (myfloat - 1f) / 5f;
							}
						}
						bufferme.SetFloat ("challangebuttonmaxscale" + counter, myfloat);
					} else {
						bufferme.SetFloat ("challangebuttonwidth" + counter, 1f);
						bufferme.SetFloat ("challangebuttonheight" + counter, 1f);
					}
					
					
				}
			}
		}
		
		
		
		
		nchallengeobjects = 0;
		int challengepathnr = 0;
		// The smoothed GPS fix is the reference point for each challenge's distance.
		InnerLoc myloc = locate_buffer.GetGPSSmoothValues();
		locWGS84 onlyme = default(locWGS84);
		onlyme.Latitude = myloc.lat;
		onlyme.Longitude = myloc.lon;
		foreach (XmlNode node in overallinterface.challengeroutes) {
			int challengenr = 0;
			string path = string.Empty;
			lastchallengeidx = nchallengeobjects;
			// A route's own FixedChallengeOrder of "true" or "false" overrides the game-wide
			// setting. Any other value keeps the global one.
			bool FixedChallengeOrder = overallinterface.FixedChallengeOrder;
			if (overallinterface.GetMyValueFromRootNode ("FixedChallengeOrder", node) == "true") {
				FixedChallengeOrder = true;
			}
			if (overallinterface.GetMyValueFromRootNode ("FixedChallengeOrder", node) == "false") {
				FixedChallengeOrder = false;
			}

			//Calculate the number of challenge routes
			int nofroutes = 0;
			foreach (XmlNode node22 in overallinterface.challengeroutes) {
				nofroutes++;
			}
			int fullnumberofchallenges = 0;
			foreach (XmlNode node22 in node.SelectSingleNode("Challenges")) {
				fullnumberofchallenges++;
			}
			// With more than one route, a fixed route order and a single challenge in this route,
			// the route is treated as fixed order.
			if ((nofroutes != 1) && (overallinterface.FixedRouteOrder) && (fullnumberofchallenges == 1)) {
				FixedChallengeOrder = true;
			}

			foreach (XmlNode node2 in node.SelectSingleNode("Challenges")) {
				string mystring = overallinterface.GetMyValueFromRootNode ("Location", node2);
				
				// Location is "lat,lon". It is stored in the shared location table at the button's
				// index, together with its distance from the GPS fix.
				if (mystring != string.Empty) {
					string[] locationsplit = mystring.Split (',');
					float myfloat;
					float.TryParse (locationsplit [0], out myfloat);
					overallinterface.challengelocations [nchallengeobjects].Latitude = myfloat;
					float.TryParse (locationsplit [1], out myfloat);
					overallinterface.challengelocations [nchallengeobjects].Longitude = myfloat;
					
					challengeobjectdistance [nchallengeobjects] = game_globalmap.GeoDistance (onlyme, overallinterface.challengelocations [nchallengeobjects]);
				}
				
				XmlNode node3 = null;
				try {
					node3 = node2.SelectSingleNode ("ChallengeMapButtons");
				} catch {
					node3 = null;
				}
				if (node3 != null) {
					
					string myunlocked;
					string mylocked;
					string mydone;
					
					mylocked = overallinterface.GetMyInnerTextFromRootNode ("ChallengeMapButtonLocked", node3);
					myunlocked = overallinterface.GetMyInnerTextFromRootNode ("ChallengeMapButtonUnlocked", node3);
					mydone = overallinterface.GetMyInnerTextFromRootNode ("ChallengeMapButtonDone", node3);
					
					// The button image folder comes from the last non-empty entry, with done over
					// unlocked over locked. The file name is cut off to leave the folder. If all
					// three are empty, the node counts as absent.
					if (mylocked == string.Empty && myunlocked == string.Empty && mydone == string.Empty) {
						node3 = null;
					} else {
						if (mylocked != string.Empty) {
							path = mylocked;
						}
						if (myunlocked != string.Empty) {
							path = myunlocked;
						}
						if (mydone != string.Empty) {
							path = mydone;
						}
						path = overallinterface.MakeSureExistingDirectoryMatchesPath (path);
						path = path.Substring (0, path.LastIndexOf ("/"));
					}
				}

				//SET BUTTON SIZES
				string pathappg = string.Empty;
				if (node3 != null) {
					challengeobjectspath [nchallengeobjects] = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/Resources/" + path;
				} else {
					// Without button images, the challenge directory is used, cut before any
					// "/Page" part and with "_IntroStoryBoard" removed, as the folder for the
					// state images.
					path = overallinterface.GetChallengeDirectory (node2);
					if (path.Contains ("/Page")) {
						pathappg = path.Substring (0, path.LastIndexOf ("/Page"));
					} else {
						pathappg = path;
					}
					challengeobjectspath [nchallengeobjects] = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/Resources/" + pathappg.Replace ("_IntroStoryBoard", string.Empty);
				}

				//spawns button
				GameObject _t = Instantiate (clone);
				_t.transform.SetParent (midpicture.transform);
				_t.transform.localPosition = new Vector3 (0f, 0f, -0.2f);
				_t.name = "ChallengeSelect_" + nchallengeobjects;
				_t.SetActive (true);
				challengeobjects [nchallengeobjects] = _t;
				myfixedorders [nchallengeobjects] = FixedChallengeOrder;
				nchallengeobjects ++;
				challengenr ++;
			}
			nr_of_challenges [nchallengepaths] = challengenr;
			
			// The route's fixed-order text, falling back to the global flag. It decides whether
			// dots past a locked challenge are drawn.
			string mystring2 = overallinterface.GetMyValueFromRootNode ("FixedChallengeOrder", node);
			if (mystring2 == string.Empty) {
				if (overallinterface.FixedChallengeOrder) {
					mystring2 = "true";
				} else {
					mystring2 = "false";
				}
			}
			
			//BACKGROUND MAP
			bool foundpath = false;
			// Path holds "x,y;x,y;..." pixel points, with ImageWidth and ImageHeight used to
			// normalise them.
			XmlNode node4 = node;
			node4 = node4.SelectSingleNode ("Path");
			if (node4 != null) {
				foundpath = true;
				XmlNode node5;
				node5 = node4.Attributes.GetNamedItem ("ImageWidth");
				if (node5 != null) {
					float.TryParse (node5.Value, out challengewidth [nchallengepaths]);
				}
				node5 = node4.Attributes.GetNamedItem ("ImageHeight");
				if (node5 != null) {
					float.TryParse (node5.Value, out challengeheight [nchallengepaths]);							
				}
				
				challengepaths [nchallengepaths] = node4.InnerText;
			}
		
			// Path points per gap between buttons. With 21 points (20 segments) and 4 challenges,
			// the result is 20/5 = 4.0. For the one game code compared here it is divided by the
			// challenge count instead, giving 5.0. Without a Path node the list is one empty
			// entry, the factor is 0, and both blocks below are skipped.
			string[] mysplit = (challengepaths [nchallengepaths] ?? string.Empty).Split (';');
			float factorxchallenges = (float)(mysplit.Length - 1) / (float)(challengenr + 1.0f);
			
			if ((bufferme.GetString("current_gamecode")=="9fc9959c-1021-46ce-ac27-fe81ad7c5292")) {
				factorxchallenges = (float)(mysplit.Length - 1) / (float)(challengenr);
			}
			
			float myfloat3 = factorxchallenges;
			int myints = (int)factorxchallenges;
			
			if (myints > 0) {
				//create array of sprites
	
				tk2dSprite[] dotspriteholder = new tk2dSprite[myints];
	
				for (int ptr = 0; ptr < myints; ptr++) {
					dotspriteholder [ptr] = null;
				}
				bool firstredaway = true;
				for (int ptr = 0; ptr < mysplit.Length; ptr++) {
					// A dot is drawn when the challenge this point leads to is not locked, or the
					// game is finished and its end was shown, or the route is not fixed order.
					// Otherwise the path stops showing.
					if ((((trip_portal.ChallengeState (challengepathnr) > 0)) || (trip_portal.ChallengeFinished () == true && GameSaver.data.GameEndShowed == true) || (mystring2 != "true"))) {
						string[] mysplit2 = mysplit [ptr].Split (',');
						float myfloat;
						float.TryParse (mysplit2 [0], out myfloat);
						float myfloat2;
						float.TryParse (mysplit2 [1], out myfloat2);
						
						GameObject go = Instantiate (dotsprite);
						go.transform.SetParent (midpicture.transform);
						go.name = "Dot_" + node.Name + "_" + ptr;

						Vector3 myvec = new Vector3 (0, 0, 0);
						// Pixel to local coordinates with y flipped. The point 300,200 on a
						// 600x400 path maps to (0, 0).
						myfloat = myfloat / challengewidth [nchallengepaths] - 0.5f;
						myfloat2 = myfloat2 / challengeheight [nchallengepaths] - 0.5f;

						myvec.x = myfloat;
						myvec.y = -myfloat2;
						myvec.z = -0.083f;

						go.transform.localPosition = myvec;
						go.transform.localScale = new Vector3 (0.05f, 0.05f, 0.05f);

						tk2dSprite goSprite = go.GetComponent<tk2dSprite> ();
						// A fully transparent path colour means no dots, so each copy is destroyed
						// right after it is made.
						if (overallinterface.PathColor.a == 0.0f) {
							go.SetActive (false);
							Destroy (go);
						} else {
							go.SetActive (true);
						}
						goSprite.color = overallinterface.PathColor;

						
						//move array backward and insert at the end
						for (int ptr2 = 0; ptr2 < myints - 1; ptr2++) {
							dotspriteholder [ptr2] = dotspriteholder [ptr2 + 1];
						}
						dotspriteholder [myints - 1] = goSprite;
					}
					else {
						// At the first hidden point the held dots fade, once per route. With
						// myints 4, alpha steps down by 0.25, so the oldest three get 0.75, 0.5
						// and 0.25 and the newest keeps the path colour's alpha.
						if (firstredaway == true) {
							Color tempred = overallinterface.PathColor;
							float myfloat6 = 1.0f / myints;
							tempred.a = 1f;
							
							for (int ptr2 = 0; ptr2 < myints - 1; ptr2++) {
								tempred.a = tempred.a - myfloat6;
								if (dotspriteholder [ptr2] != null)
									dotspriteholder [ptr2].color = tempred;
							}
							firstredaway = false;
						}
					}
					// Moves on to the next challenge's state when the point index passes the
					// threshold. With a factor of 4, points 5, 9 and 13 each advance it.
					// challengepathnr is not reset between routes.
					if (ptr > myfloat3) {
						myfloat3 += factorxchallenges;
						challengepathnr ++;
					}
				}
			}
			
			//looks strange, but needed for last point
			if (mysplit [mysplit.Length - 1].Length > 4) {
				string[] mysplit2 = mysplit [mysplit.Length - 1].Split (',');
				float myfloat;
				float.TryParse (mysplit2 [0], out myfloat);
				float myfloat2;
				float.TryParse (mysplit2 [1], out myfloat2);
				Vector3 myvec = new Vector3 (0, 0, 0);
				myfloat = myfloat / challengewidth [nchallengepaths] - 0.5f;
				myfloat2 = myfloat2 / challengeheight [nchallengepaths] - 0.5f;
				
				myvec.x = myfloat;
				myvec.y = -myfloat2;
				myvec.z = -0.083f;
				endimageposition = myvec;
				GameObject go = Instantiate (dotsprite);
				go.transform.SetParent (midpicture.transform);
				go.name = "NotUsedFinishObject";
				go.transform.localPosition = myvec;
				go.transform.localScale = new Vector3 (0.05f, 0.05f, 0.05f);
				globalendimageposition = go.transform.position;
				if (overallinterface.PathColor.a == 0.0f) {
					go.SetActive (false);
					Destroy (go);
				} else {
					go.SetActive (false);
				}
				challengepathnr ++;
				myfloat3 = factorxchallenges;
				// On the first route only, the first button is briefly placed on point 0 so the
				// start positions can be recorded. The loop below then moves that button again.
				if (lastchallengeidx == 0) {
					mysplit2 = mysplit [0].Split (',');
					myfloat = 0;
					float.TryParse (mysplit2 [0], out myfloat);
					myfloat2 = 0;
					float.TryParse (mysplit2 [1], out myfloat2);
					myvec = challengeobjects [lastchallengeidx].transform.localPosition;
					myfloat = myfloat / challengewidth [nchallengepaths] - 0.5f;
					myfloat2 = myfloat2 / challengeheight [nchallengepaths] - 0.5f;
					
					myvec.x = myfloat;
					myvec.y = -myfloat2;
					
					challengeobjects [lastchallengeidx].transform.localPosition = myvec;
					startimageposition = challengeobjects [lastchallengeidx].transform.localPosition;
					globalstartimageposition = challengeobjects [lastchallengeidx].transform.position;
				}
				
				// Buttons go on points factor, 2·factor, and so on, truncated to whole indexes.
				// With factor 4 they land on points 4, 8, 12 and 16. For the compared game code
				// every button except the last shrinks to 60%.
				for (int ptr = 0; ptr < challengenr; ptr++) {
					int vptr = (int)myfloat3;
					myfloat3 += factorxchallenges;
					mysplit2 = mysplit [vptr].Split (',');
					myfloat = 0;
					float.TryParse (mysplit2 [0], out myfloat);
					myfloat2 = 0;
					float.TryParse (mysplit2 [1], out myfloat2);
					myvec = challengeobjects [lastchallengeidx + ptr].transform.localPosition;
					myfloat = myfloat / challengewidth [nchallengepaths] - 0.5f;
					myfloat2 = myfloat2 / challengeheight [nchallengepaths] - 0.5f;
					
					myvec.x = myfloat;
					myvec.y = -myfloat2;
					
					challengeobjects [lastchallengeidx + ptr].transform.localPosition = myvec;
					
					myvec = challengeobjects [lastchallengeidx + ptr].transform.localScale;
					if ((bufferme.GetString("current_gamecode")=="9fc9959c-1021-46ce-ac27-fe81ad7c5292")) {
						if (ptr < challengenr - 1) {
							myvec = myvec * 0.6f;
						}
					}
					challengeobjects [lastchallengeidx + ptr].transform.localScale = myvec;
				}
			}
			nchallengepaths ++;
			
			if (foundpath == false)
				Debug.Log ("WARNING: xml not found");
			
			challengeroutenr++;
		}
	}
}
