/*
 * Implements a scratch-off card. Start loads a cover image and a 24x24 brush pattern, puts the
 * cover into a static 256x256 RGBA texture, and shows the grey claim button. Update turns mouse
 * drags into brush stamps that lower the cover's alpha. The TestScratch coroutine samples the
 * cleared percentage; above 30 it fades the cover and enables claim. Texture, pixels and sampling
 * state are static, so GetScratchCompleted is callable from other classes. DestroyMyself jumps
 * straight to the claim state when no card applies.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class newscratch : MonoBehaviour {

	/// <summary>
	/// Brush pattern as 24x24 alpha amounts to subtract, each 0 to 255.
	/// </summary>
	int[] mymask = new int[576];
	Color[] mask;
	static Texture2D text;
	bool down;

	/// <summary>
	/// Reference values that map screen pixels to texture pixels in Start. On a 388-pixel-wide
	/// screen xstart is 56, and 276 screen pixels span the 256 texture pixels.
	/// </summary>
	float x1 = 56;
	float x2 = 388;
	float y1 = 180;
	float y2 = 654;
	float y3 = 260;
	static bool destroyed;
	static Color32[] mycolors;
	float xstart;
	float xwidth;
	float ystart;
	float yheight;
	float scrnx;
	float scrny;
	float scrnxdiv;
	float scrnydiv;
	Color32 col;
	Vector3 lastvec;
	bool updategfx;
	int countframes;
	static int lastfoundvalue;
	static int nrx;
	static int nry;
	static float stepx;
	static float stepy;
	static float nrofsamples;
	static float totalsamplevalue;
	static float starty;
	static int jcnt;
	bool startfadeout;
	GameObject redeemnow, redeemnowgrey,ScoreCounterWithRewards,percentage;

	/// <summary>
	/// Makes sure TestScratch is started only once, from the first Update that has a texture.
	/// </summary>
	bool TestScratchOn=false;
	/// <summary>
	/// Shows and blinks the claim button. It shows percentage only when rewardspopup.ShowDiscount
	/// allows it. It sets the static destroyed so completion queries return 0.
	/// </summary>
	void DestroyMyself(){
		redeemnow.SetActive (true);
		redeemnow.AddComponent<Blinkthis> ();
		Blinkthis blk = redeemnow.GetComponent<Blinkthis> (); 
		blk.StartBlinking (true);

		if(!rewardspopup.ShowDiscount()){
			percentage.SetActive(false);
		}else{
			percentage.SetActive(true);
		}
		destroyed = true;
		Destroy (this.gameObject);
	}
	// Use this for initialization
	void Start () {

		ScoreCounterWithRewards = GameObject.Find ("ScoreCounterWithRewards");
		redeemnow=Helper.FindInChildren(ScoreCounterWithRewards,"claim");
		redeemnowgrey = Helper.FindInChildren(ScoreCounterWithRewards,"claimgrey");
		percentage = Helper.FindInChildren(ScoreCounterWithRewards,"percentage");

		if (rewardScript.CameFromIntro) {
			DestroyMyself();
			return;
		}
		if (!rewardspopup.GameCouponTypeScratch) {
			DestroyMyself();
			return;
		}


		// The static state is reset because values from a previous card would otherwise carry over
		// into this one.
		destroyed=false;
		startfadeout=false;
		mycolors=null;
		text=null;
		lastfoundvalue=0;
		nrofsamples=0;
		string filedir=string.Empty;
		if ((overallinterface.loadedLevelname () != "reward_display")) {
			filedir = overallinterface.GetRightImageFile (Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/" + overallinterface.currentgamechallengedir, "Scratch");
			if (!System.IO.File.Exists (filedir)) {
				filedir = string.Empty;
			}
		}
		if (filedir == string.Empty) {
			filedir = Application.persistentDataPath + "/brandfiles/scratch.png";
		}
		Texture2D loadtext=null;
		if(System.IO.File.Exists(filedir)){
			loadtext=texturestack.LoadTexture(filedir,false);
			// An RGB24 cover has no alpha channel to scratch away, so the brand fallback cover is
			// loaded instead.
			if(loadtext.format==TextureFormat.RGB24){
				Object.Destroy (loadtext);
				filedir = Application.persistentDataPath + "/brandfiles/scratch.png";
				loadtext=texturestack.LoadTexture(filedir,false);
			}
			mycolors= loadtext.GetPixels32();
			Object.Destroy (loadtext);
		}else{
			DestroyMyself ();
			return;
		}
		if (overallinterface.loadedLevelname () != "reward_display") {
			filedir = overallinterface.GetRightImageFile (Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/" + overallinterface.currentgamechallengedir, "ScratchPattern");
			if (!System.IO.File.Exists (filedir)) {
				filedir = string.Empty;
			}
		}
		if (filedir == string.Empty) {
			filedir = Application.persistentDataPath + "/brandfiles/scratchpattern.png";
		}
		if (System.IO.File.Exists (filedir)) {
			loadtext=texturestack.LoadTexture (filedir, false);
			mask=loadtext.GetPixels();
			Object.Destroy (loadtext);
		}else{
			DestroyMyself ();
			return;
		}
		percentage.SetActive(false);
		redeemnow.SetActive (false);
		redeemnowgrey.SetActive (true);
		// Pattern alpha is inverted: an opaque pattern pixel removes nothing, and a pattern alpha
		// of 0.2 removes (1-0.2)*255 = 204 per stamp.
		for (int i=0;i<(24)*(24);i++) {
			float cv=mask[i].a;
			cv=(1-mask[i].a)*255;
			mymask[i]=(int)cv;
		}
		mask=null;
		text=new Texture2D(256,256,TextureFormat.RGBA32,false);
		float screenx=Screen.width;
		float screeny=Screen.height;
		
		// Every pixel of the outermost rows and columns is made fully transparent.
		for (int i=0;i<text.width;i++) {
			mycolors[i].a=0;
			mycolors[text.width * (text.height-1) +i].a=0;
		}
		for (int i=0;i<text.height;i++) {
			mycolors[text.width*i].a=0;
			mycolors[text.width * i +text.width-1].a=0;
		}
		
		// For a 1080x1920 screen: xstart ≈ 155.9, xwidth = 256/768.25 ≈ 0.333, ystart ≈ 528.4,
		// yheight = 256/763.3 ≈ 0.335 texture pixels per screen pixel.
		xstart = screenx * x1 / x2;
		xwidth= (text.width / (((float)screenx*(x2 - x1-x1))/x2));
		
		ystart = screeny * y1 / y2;
		yheight=text.height / (screeny * y3 / y2);
		col.r=0;
		col.g=255;
		col.b=0;
		
		lastvec=new Vector3(0,0,0);
		
		text.SetPixels32 (mycolors);
		text.Apply ();
		
		StaticHelper.SetTextureOnGameObject (this.gameObject, text);
	
	}

	/// <summary>
	/// text is static, so after this GetScratchCompleted returns 80 and GetScratchCompletedInSteps
	/// returns 0, unless DestroyMyself set destroyed.
	/// </summary>
	void OnDestroy(){
		if (text != null) {
			Destroy(text);
			text =null;
		}
	}



	IEnumerator TestScratch(){
		while (!startfadeout) {
			if(redeemnow.activeInHierarchy||redeemnowgrey.activeInHierarchy){
				// Above 30 percent cleared, the fade starts once and the claim button replaces the
				// grey one. At or below 30, the grey button stays and percentage is hidden.
				if(GetScratchCompletedInSteps()>30){
					if(!startfadeout){StartCoroutine("FadeOut");}
					startfadeout=true;
					redeemnow.SetActive (true);
					Blinkthis blk = redeemnow.GetComponent<Blinkthis> ();
					if(blk!=null){
					blk.StartBlinking (false);
					}
					redeemnowgrey.SetActive (false);
					if(!rewardspopup.ShowDiscount()){
						percentage.SetActive(false);
					}else{
						percentage.SetActive(true);
					}
				}else{
					redeemnow.SetActive (false);
					redeemnowgrey.SetActive (true);
					percentage.SetActive(false);
				}
			}
			yield return new WaitForSeconds (0.05f);
		}
	}

	// Update is called once per frame
	void Update () {
		// The redeem button is hidden every frame, even without a texture, when a redeemed key
		// exists for the current game code (game rewards) or for the challenge Id.
		GameObject con=transform.parent.parent.gameObject;
		GameObject rb=Helper.FindInChildren(con,"Redeem_button");
		if(rb==null){
			rb=Helper.FindInChildren(con,"claim");
		}

		string gameid;
		if (rewardScript.dataToDisplay.isGameReward) {
			if(bufferme.HasKey(bufferme.GetString ("current_gamecode")+"_redeemed")){
				rb.SetActive(false);
			}
		} else {
			gameid=overallinterface.GetMyValueFromRootNode("Id",overallinterface.challenge);
			if(bufferme.HasKey(gameid+"_redeemed")){
				rb.SetActive(false);
			}
		}


		// Without a cover texture there is nothing to draw or test.
		if (text == null) {
			return;
		}

		if (!TestScratchOn) {
			TestScratchOn = true;
			StartCoroutine(TestScratch());
		}

		// After the fade starts, drawing stops and only the button state keeps following the
		// sampled percentage.
		if (startfadeout) {
			if(redeemnow.activeInHierarchy||redeemnowgrey.activeInHierarchy){
				if(GetScratchCompletedInSteps()>30){
					redeemnow.SetActive (true);
					redeemnowgrey.SetActive (false);
				}else{				
					redeemnow.SetActive (false);
					redeemnowgrey.SetActive (true);
				}
			}
			return;
		}
		Vector3 vec=Input.mousePosition;
		if (updategfx) {
			countframes++;
			if(countframes>2){
				countframes=0;
				updategfx=false;
				text.SetPixels32 (mycolors);
				text.Apply ();
				StaticHelper.SetTextureOnGameObject (this.gameObject, text);
			}
		}
		if (Input.GetMouseButtonDown (0)) {
			// The one-pixel offset makes the first stamp differ from lastvec, so a press without
			// movement still scratches.
			lastvec=vec;
			lastvec.x=lastvec.x+1;
			down=true;
		}
		if (Input.GetMouseButtonUp (0)) {
			down=false;
		}
		if (down) {
			Vector3 dest=vec;
			// Stamps are spaced at most 16 screen pixels apart along the drag to keep the stroke
			// continuous. A 40-pixel move gives (int)2.5+1 = 3 stamps.
			float vecdist=Vector3.Distance(dest,lastvec)/16;
			int nrloops=(int)vecdist+1;
			Vector3 drawstep=(dest-lastvec)/nrloops;
			dest=lastvec;
			while (nrloops!=0) {
				dest=dest+drawstep;
				nrloops--;
			if (dest.x != lastvec.x || dest.y != lastvec.y) {	
				lastvec = dest;
				// The screen point is converted to texture coordinates and shifted down-left by 16
				// texture pixels before the 24x24 brush is stamped.
				float destx = (dest.x - xstart) * xwidth - 16;
				float desty = (dest.y - ystart) * yheight - 16;
				// Clips brush rows to the texture. A negative desty skips rows below the bottom.
				// Near the top only the rows that fit are kept: desty 250 gives endy 5, so rows
				// 250 to 254 are drawn. A brush entirely past the top ends this Update.
				int starty = (int)desty;
				if (starty < 0) {
					starty = -starty;
				} else {
					starty = 0;
				}
				int endy = (int)desty + 24 - (text.height - 1);
				if (endy > 0) {
					endy = 24 - endy;
					if (endy <= 0) {
						return;
					}
				} else {
					endy = 24;
				}
				// Columns left of the texture are skipped here. The right edge is handled by the
				// break inside the loop.
				int startx = (int)destx;
				if (startx < 0) {
					startx = -startx;
				} else {
					startx = 0;
				}
				for (int y = starty; y < endy; y++) {
					int ny = (int)desty + y;
					ny = ny * text.width + (int)destx;
					ny = ny + startx;
					for (int x = startx; x < 24; x++) {	
						// ny advances before the write, so brush column x lands on texture column
						// destx+x+1. The break when destx+x exceeds width-2 keeps that within the
						// row.
						ny++;
						if (((int)destx + x) > (text.width - 2)) {
							break;
						}

						int myalpha = mycolors [ny].a;
						myalpha = myalpha - mymask [y * 24 + x];
						if (myalpha < 0) {
							myalpha = 0;
						}
						mycolors [ny].a = (byte)myalpha;
					}
				}
				updategfx = true;				
			}
			}
		}
	}
	/// <summary>
	/// The cover's Image alpha drops by 0.1 every 0.05 s, so it clears in about 0.5 s from 1.
	/// Clamping to 0 lets the loop end even if float steps never hit 0 exactly.
	/// </summary>
	IEnumerator FadeOut(){
		Image fullcolor=gameObject.GetComponent<Image>();
		Color mycol = fullcolor.color;
		while (mycol.a!=0) {
			mycol.a=mycol.a-0.1f;
			if(mycol.a<=0){
				mycol.a=0;
			}
			fullcolor.color=mycol;
			yield return new WaitForSeconds(0.05f);
		}
	}

	/// <summary>
	/// Spreads one sampling pass over several calls. Each call sums alpha over one row of a grid
	/// starting at (5,5). For 256x256 that grid is 25x25, with steps of 10.24 pixels. After the
	/// last row, the total becomes a cleared percentage and nrofsamples resets so the next call
	/// starts a new pass. Until then the previous result is returned.
	/// </summary>
	public static int GetScratchCompletedInSteps(){
		if (destroyed) {
			return 0;
		}
		if (text == null) {
			return 0;
		}
		if (nrofsamples == 0) {
			nrx=text.width/10;
			nry=text.height/10;
			stepx=(float)text.width/nrx;
			stepy=(float)text.height/nry;

			nrofsamples=0;
			totalsamplevalue=0;
			starty=5;
			jcnt=0;

		}
		float startx=5;
		for (int i=0;i<nrx;i++) {
			totalsamplevalue+=mycolors [(int)startx + (int)starty * text.width].a;
			nrofsamples++;
			startx+=stepx;
		}
		starty +=stepy;
		jcnt++;
		if (jcnt >= nry) {
			// Fully opaque gives 100 - 255/256*100 ≈ 0. Half opaque samples and half clear give
			// about 50.
			totalsamplevalue = 100 - ((totalsamplevalue * 100) / (nrofsamples *256));
			lastfoundvalue = (int)totalsamplevalue;
			nrofsamples=0;
		}
		return lastfoundvalue;
	}

	/// <summary>
	/// Forces a complete pass at once: nrofsamples is reset, then the stepper runs until it resets
	/// it again. Returns 80 with no texture and 0 after DestroyMyself.
	/// </summary>
	public static int GetScratchCompleted (){
		if (destroyed) {
			return 0;
		}
		if (text == null) {
			return 80;
		}
		nrofsamples = 0;
		GetScratchCompletedInSteps();
		while (nrofsamples != 0) {
			GetScratchCompletedInSteps();
		}
		return lastfoundvalue;
	}
}
