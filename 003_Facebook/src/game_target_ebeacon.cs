/*
 * Sets up the screen shown while the player searches for a Bluetooth beacon for the current
 * challenge. Awake finds the challenge by its running number and, unless a treasure hunt is on,
 * jumps to game_storyboard when no location is needed or the challenge state is above 1. Otherwise
 * it copies the beacon's layout, text, image path and ids into bufferme, starts LoadImage and adds
 * the board overlay. Start colours and wraps the text Awake prepared. Setting launchfader runs
 * FadeAway, which scores and moves on.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Xml;
using System.Collections.Generic;

public class game_target_ebeacon : MonoBehaviour {
	
	/// <summary>
	/// Set from outside; Update clears it and starts FadeAway once.
	/// </summary>
	public bool launchfader;
	GameObject blackmask;
	overallinterface overall;
	bool startgetting;
	Camera cam;
	GameObject picture;
	string imagepath;
	Texture2D texture;
	Vector3 midbordervec;
	GameObject midborder;

	/// <summary>
	/// Beacon text with line breaks turned into spaces; it is filled in Awake and wrapped in Start.
	/// </summary>
	string neededtext = string.Empty;
	
	void Awake () {
		
		playerstats.LogLevelStartTime();
		
		overall = overallinterface.GetOver().GetComponent<overallinterface>();
		
		bufferme.SetInt ("facebookjustgoback",1);
		
		cam = GameObject.Find ("Main Camera").GetComponent<Camera>();
		
		Destroy(overallinterface.challengefoundsound);
		overallinterface.challengefoundsound = null;
		bufferme.DeleteKey("photogamestarted");
		bufferme.DeleteKey("phototaken");
		bufferme.DeleteKey("photochallengeon");
		bufferme.SetString("current_challenge_json","validate challenge");
		bufferme.DeleteKey("current_route_json");
		
		picture = Helper.FindInChildren(Helper.FindInChildren(GameObject.Find ("top_anchor_image"),"topimage"),"stretchchild");
		midborder = Helper.FindInChildren(GameObject.Find ("top_anchor_image"),"midborder");
		float scrnratio = (float)Screen.width/(float)Screen.height;
		// Example: a width/height of 0.5633803 gives 0, and 0.75 gives about 0.166. LoadImage
		// applies it after its first wait.
		scrnratio = ((scrnratio/0.5633803f)-1.0f)/2.0f;
		midbordervec = midborder.transform.localPosition;
		midbordervec.y = scrnratio;
		
		//LOAD THE PICTURE
		int nowme = bufferme.GetInt ("current_challengenr",0);
		// Numbers run across all routes: with routes of 3 and 2 challenges, number 4 selects the
		// second challenge of the second route. An out-of-range number leaves
		// overallinterface.challenge unchanged.
		int gotme = 0;
		foreach(XmlNode node in overallinterface.challengeroutes)
		{
			bool backflag = false;
			foreach(XmlNode node2 in node.SelectSingleNode ("Challenges"))
			{
				if(gotme==nowme)
				{
					overallinterface.challenge = node2;
					backflag = true;
					break;
				}
				gotme++;
			}
			if(backflag) break;
		}

        bufferme.SetInt("LAST_TARGET_MAP_TYPE", 1);
       


        bool NoLoc = overallinterface.NoLocation;
        XmlNode apa = null;
        // A missing challenge or attribute keeps the global NoLocation value; the attribute can
        // only switch it on.
        try{apa = overallinterface.challenge.Attributes.GetNamedItem("NoLocation");}catch{apa=null;}
        if(apa!=null)
            if(apa.InnerText=="true")
            {
                NoLoc = true;
            }
		
		// A skip forces a black fade, opens the storyboard and returns before any beacon data or
		// image is set up.
		if(bufferme.HasKey("treasure_hunt"))
		{
			
		}
		else if(NoLoc)
		{
			globalescenefader.ForceBlack = true;
			overall.OpenSceneQuick("game_storyboard");
			return;
		}
		else if (trip_portal.ChallengeState(bufferme.GetInt("current_challengenr", 0)) > 1)
        {
            globalescenefader.ForceBlack = true;
            overall.OpenSceneQuick("game_storyboard");
            return;
        }
			
		XmlNode targetnode = null;
		try{targetnode = overallinterface.challenge.SelectSingleNode ("ChallengeLocations/ChallengeLocation");}catch{targetnode = null;}
		// Only a first location of type BluetoothLocation stores beacon settings; each other case
		// deletes bluetoothscreenuid.
		if(targetnode!=null)
		{
			//TEXT
			if(targetnode.Attributes.GetNamedItem("xsi:type").Value == "BluetoothLocation")
			{
				bufferme.SetString("bluetoothscreentheme",targetnode.Attributes.GetNamedItem("BluetoothSearchImageLayoutStyle").Value);
				bufferme.SetString("bluetoothscreentext",targetnode.SelectSingleNode ("Text").InnerText);
				
				string mypathing = targetnode.SelectSingleNode ("BluetoothSearchImage").InnerText;
				// The stored path is matched to the existing game directory; backslashes become
				// slashes when imagepath is built below.
				mypathing = overallinterface.MakeSureExistingDirectoryMatchesPath(mypathing);
				bufferme.SetString("bluetoothscreenpath",mypathing);
							
				targetnode = null;
				try{targetnode = overallinterface.challenge.SelectSingleNode ("ChallengeLocations/ChallengeLocation/Ids/BluetoothId");}catch{targetnode = null;}
				if(targetnode!=null)
				{
					bufferme.SetString("bluetoothscreenuid",targetnode.Attributes.GetNamedItem("Uuid").Value);
					bufferme.SetString("bluetoothscreenminor",targetnode.Attributes.GetNamedItem("Minor").Value);
					bufferme.SetString("bluetoothscreenmajor",targetnode.Attributes.GetNamedItem("Major").Value);
					bufferme.SetString("bluetoothscreenaccurency",targetnode.Attributes.GetNamedItem("RequiredAccuracy").Value);
				}
				else
				{
					bufferme.DeleteKey("bluetoothscreenuid");
				}
			}
			else
			{
				bufferme.DeleteKey("bluetoothscreenuid");
			}
		}
		else
		{
			bufferme.DeleteKey("bluetoothscreenuid");
		}
		
		blackmask = Helper.FindInChildren(GameObject.Find ("backgroundbeacon"),"fader");
		neededtext = bufferme.GetString("bluetoothscreentext");
		
		neededtext = neededtext.Replace("\n"," "); 
		neededtext = neededtext.Replace("\r"," ");
		
		int minor,major;
		int.TryParse (bufferme.GetString("bluetoothscreenminor"),out minor);
		int.TryParse (bufferme.GetString("bluetoothscreenmajor"),out major);
		
		imagepath = Application.persistentDataPath+"/"+overallinterface._CURRENTGAME+"/Resources/"+bufferme.GetString("bluetoothscreenpath").Replace("\\","/");

		StartCoroutine(LoadImage ());
		
		GameObject mme = (GameObject) Instantiate(Resources.Load("Scene_Parts/GameBoardOverlay",typeof(GameObject)));
		mme.name = mme.name.Replace("(Clone)",string.Empty);
		mme.transform.SetParent(overallinterface.GetRootAttach().transform);
	}
    void Start()
    {
        GameObject postit = GameObject.Find("middletext");


        postit = GameObject.Find("ebeacontext");

        // The colour comes from the shared Bluetooth navigation setting before TryWrap lays
        // neededtext onto this TextMesh.
        TextMesh mycolor = postit.GetComponent<TextMesh>();
        mycolor.color = overallinterface.BluetoothNavigationTextColor;

        wraptextmesh.TryWrap(mycolor.gameObject, neededtext, false);

    }
	
	void Update () {
		
		if(launchfader)
		{
			//REWARD!
			launchfader = false;
			StartCoroutine("FadeAway");
		}

	}
	
	
	IEnumerator LoadImage ()
	{
		tk2dSprite mask = blackmask.GetComponent<tk2dSprite>();
		
		yield return new WaitForSeconds(.09f);
		
		midborder.transform.localPosition = midbordervec;
		
		//calculate screen size
		Vector3 screenbounds = new Vector3(Screen.width,0,0f);
		Vector3 screenstart = new Vector3(0,0,0f);
	 	// Projecting the bottom-left and bottom-right screen corners gives the visible width in
	 	// world units.
	 	screenbounds = cam.ScreenToWorldPoint (screenbounds);
		screenstart = cam.ScreenToWorldPoint (screenstart);
		float imagemaxwidth = screenbounds.x-screenstart.x;
		GameObject topobj = Helper.FindInChildren(GameObject.Find("top_anchor_image"),"inner_anchor");
		GameObject botobj = Helper.FindInChildren(GameObject.Find("top_anchor_image"),"botimage");
		
		screenbounds = botobj.transform.localPosition;
		Vector3 vecscl = midborder.transform.localScale;
		// Height is botimage's local y, negated and scaled by the mid border's y scale, so a
		// botimage below its parent gives a positive height.
		float imagemaxheight = -(screenbounds.y*vecscl.y);
		
		//find the image we need
		texture = texturestack.LoadTextureStackFile(imagepath, true);
		
		float ratio = 1.0f;
		float ratiofit = 1.0f;
		// Without a texture both ratios stay 1, so the else branch makes a square with sides of
		// imagemaxheight.
		if(texture!=null)
		{
			ratio = (float)texture.width/(float)texture.height;
			ratiofit = (float)imagemaxwidth / (float)imagemaxheight;
		}
		
		//set image
		Vector3 myscale = picture.transform.localScale;
		Vector3 mypos = picture.transform.position;
		mypos.y = topobj.transform.position.y-(imagemaxheight/2f);
		picture.transform.position = mypos;
		// The picture covers the whole area and overflows one side. For an area 10 by 5 (ratiofit
		// 2), an image ratio of 1.5 gives width 10 and height 6.67, while ratio 3 gives height 5
		// and width 15.
		if(ratio < ratiofit)
		{
			myscale.x = imagemaxwidth;
			myscale.y = myscale.x/ratio;
		}
		else
		{
			myscale.y = imagemaxheight;
			myscale.x = myscale.y*ratio;
		}
		picture.transform.localScale = myscale;
		if(texture!=null)
		{
			picture.GetComponent<Renderer>().material.SetTexture("_MainTex",texture);
		}
		
		//fade it out
		float coll = 1.0f;
		// Alpha falls 0.03 per 0.03 s step, reaching 0 after 34 steps.
		while(coll > 0)
		{
			coll -= .03f;
			if(coll < 0) coll = 0;
			
			mask.color = new Color(0,0,0,coll);
			yield return new WaitForSeconds(.03f);
		}
	}
	
	IEnumerator FadeIn ()
	{
        // Loads the clip from a local file URL with spaces encoded as %20 into the shared
        // challengefoundsound, which Awake destroys on entry.
        if (overallinterface.GetAudioFileName("ArrivedAtChallenge", null) != string.Empty)
        {
        	WWW localwww = new WWW("file://"+overallinterface.GetAudioFileName("ArrivedAtChallenge", null).Replace(" ","%20"));
			yield return localwww;
			overallinterface.challengefoundsound = localwww.GetAudioClip(false);
        }
	}
	
	void OnDestroy()
	{
	}
	
	IEnumerator FadeAway ()
	{
		// A skipped target earns no score.
		if(!emergencybutton.targetskipped)
		{
			ScoresHelper.OnLocationScore(0);
			
			if (GameBoardOverlay.GetScoretype() == GameBoardOverlay.Score_type.score)
	        {
	        	// Bit 1 of the challenge flags records that this score was given, so it is awarded
	        	// only once; a treasure hunt passes 2, otherwise 1.
	        	int j = trip_portal.ChallengeLoadFlags(bufferme.GetInt("current_challengenr",0));
	            uint uVar1 = (uint)j & 1;
	            if (uVar1 != 1)
	            {
		            if (bufferme.HasKey("treasure_hunt"))
		            	ScoresHelper.OnLocationScore(2);
		            else
		            	ScoresHelper.OnLocationScore(1);
		            trip_portal.ChallengeSetFlags(bufferme.GetInt("current_challengenr",0), 1);
		            // Polls until the stored old score for the current game code reaches the new
		            // score, then pauses 0.5 s.
		            while (bufferme.GetInt ("oldscore_"+bufferme.GetString("current_gamecode"),0) <
		                bufferme.GetInt ("score_"+bufferme.GetString("current_gamecode"),0))
		            {
		                yield return new WaitForSeconds(0.03f);
		            }
		            yield return new WaitForSeconds(0.5f);
	            }
	        }
		}
		
		// Treasure hunts show the score counter with rewards instead of opening the storyboard.
		if(bufferme.HasKey("treasure_hunt"))
		{
			XmlNode jnode = overallinterface.treasurenode.SelectSingleNode ("TreasureChallenge");
			rewardScriptData data = new rewardScriptData(true, true);
			rewardScript.dataToDisplay = data;
			rewardScript.CameFromMap = true;
			GameObject mme = (GameObject) Instantiate(Resources.Load("Scene_Parts/rewards/ScoreCounterWithRewards",typeof(GameObject)));
			mme.name = mme.name.Replace("(Clone)",string.Empty);
			mme.transform.SetParent(overallinterface.GetRootAttach().transform);
		}
		else
			overall.OpenNextScene ("game_storyboard", string.Empty);
	}
}
