/*
 * Runs a scratch card: a 256x256 cover image is shown on this object, and dragging the pointer
 * wipes its alpha with a 24x24 brush taken from a pattern image. Awake loads both images into the
 * static pixel buffer and texture, and removes the object when the scene or coupon type does not
 * call for scratching. Update turns pointer movement into brush stamps and re-uploads the buffer
 * every few frames. A coroutine polls the static progress measure, which samples one grid row per
 * call, and starts the fade and lights the redeem button once more than 30 percent is cleared.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.IO;
using Zenlevanapp;

public class scratchpad : MonoBehaviour {

	static bool destroyed;
	/// <summary>
	/// Alpha to subtract for each brush pixel, row-major; 255 where the pattern is fully
	/// transparent, 0 where it is opaque.
	/// </summary>
	int[] mymask = new int[24*24];

	static Color32[] mycolors;
	Color[] mask;
	static Texture2D text;
	/// <summary>
	/// Scratch area in a 348x614 reference space: it starts at x1,y1, is x2-2*x1 wide and y3 high,
	/// and Awake scales it to the real screen.
	/// </summary>
	float x1 = 16, x2 = 348, y1 = 220, y2 = 614, y3 = 300;
	bool down;
	/// <summary>
	/// xstart/ystart are the area's screen origin; xwidth/yheight are texture pixels per screen
	/// pixel.
	/// </summary>
	float xstart,xwidth,ystart,yheight;
	float scrnx;
	float scrny;
	float scrnxdiv;
	float scrnydiv;
	Color32 col;
	Vector3 lastvec;
	bool updategfx;
	int countframes=0;
	GameObject scratchtext;
	bool startfadeout = false;
	bool TestScratchOn=false;

	Text RedeemText;
	Image RedeemImage;

	void Awake () {
		// The statics outlive each instance, so they are reset before any early exit; nrofsamples
		// 0 makes the next progress query begin a fresh pass.
		destroyed = false;
		startfadeout = false;
		mycolors = null;
		text = null;
		lastfoundvalue = 0;
		nrofsamples = 0;

		if (rewardScript.CameFromIntro) {
			destroyed = true;
			Destroy(gameObject);
			return;
		}

		// Outside reward_display a non-scratch coupon needs no card; destroyed stays true so the
		// static queries report 0.
		if (overallinterface.loadedLevelname() != "reward_display" && !rewardspopup.GameCouponTypeScratch) {
			destroyed = true;
			Destroy(gameObject);
			return;
		}

		var redeemObj = gameObject.transform.parent.parent.gameObject;
		var redeemObjButton = Helper.FindInChildren (redeemObj, "Redeem_button");
		if (redeemObjButton != null) {
			var tobj = Helper.FindInChildren (redeemObjButton, "Text");
			if (tobj != null) {
				RedeemText = tobj.GetComponent<Text>();
			}
			tobj = Helper.FindInChildren (redeemObjButton, "Image");
			if (tobj != null) {
				RedeemImage = tobj.GetComponent<Image>();
			}
		}

		string productfile = string.Empty;

		if (overallinterface.loadedLevelname () != "reward_display") {
			productfile = overallinterface.GetRightImageFile (Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/" + overallinterface.currentgamechallengedir,"Scratch");
			if (!File.Exists(productfile)) productfile=string.Empty;
		}

		if (productfile == string.Empty) productfile=Application.persistentDataPath + "/brandfiles/scratch.png";
		Texture2D texone = null;

		if (File.Exists (productfile)) {
			texone = texturestack.LoadTexture(productfile, false);
			// mycolors must hold 256*256 pixels, since it is indexed and uploaded as the 256x256
			// texture below.
			mycolors = texone.GetPixels32 ();
			Destroy (texone);
		} else {
			destroyed = true;
			Destroy(gameObject);
			return;
		}

		productfile = string.Empty;
		if (overallinterface.loadedLevelname () != "reward_display") {
			productfile = overallinterface.GetRightImageFile (Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/" + overallinterface.currentgamechallengedir,"ScratchPattern");
			if (!File.Exists(productfile)) productfile=string.Empty;
		}
		if (productfile == string.Empty) productfile=Application.persistentDataPath + "/brandfiles/scratchpattern.png";
		Texture2D textwo = null;

		if (File.Exists (productfile)) {
			textwo = texturestack.LoadTexture(productfile, false);
			mask = textwo.GetPixels ();
			Destroy (textwo);
		} else {
			destroyed = true;
			Destroy(gameObject);
			return;
		}

		// Only the first 24*24 pattern pixels are read. Example: alpha 0.25 gives (1-0.25)*255 =
		// 191.25, stored as 191.
		for (int i=0;i<24*24;i++) {
			float calcmask=mask[i].a;
			calcmask=(1-mask[i].a)*255;
			mymask[i]=(int)calcmask;
		}
		mask = null;

		text=new Texture2D(256, 256,TextureFormat.RGBA32, false);

		float scrnx=Screen.width;
		float scrny=Screen.height;

		// Zeroing the alpha of the outer one-pixel border makes the card edge transparent from the
		// start.
		for (int i=0;i<text.width;i++) { 
			mycolors[i].a=0;
			mycolors [(text.width*(text.height-1))+i].a = 0;
		}
		for (int j=0;j<text.height;j++){ 
			mycolors [text.width*j].a = 0;
			mycolors [text.width*j+(text.width-1)].a = 0;
		}

		// Example on a 348x614 screen: xstart = 16, xwidth = 256/316 ≈ 0.81, ystart = 220, yheight
		// = 256/300 ≈ 0.85.
		xstart = scrnx*x1/x2;
		xwidth = text.width/(scrnx*(x2-x1-x1)/x2);
		ystart = scrny*y1/y2;
		yheight = text.height/(scrny*y3/y2);
		col.r = 0; col.g = 255; col.b = 0;
		lastvec = new Vector3(0,0,0);
		scratchtext = Helper.FindInChildren (gameObject, "scratchtext");
		text.SetPixels32(mycolors);
		text.Apply();
		StaticHelper.SetTextureOnGameObject (gameObject, text);
	}

	void OnDestroy () {
		if (text != null) {
			Destroy (text);
			text = null;
		}
	}

	/// <summary>
	/// Each call of the stepper samples one row, so a full measurement takes about 25 polls,
	/// roughly 1.25 s.
	/// </summary>
	IEnumerator TestScratch(){
		while (!startfadeout) {
			if (GetScratchCompletedInSteps() > 30) {
				if (!startfadeout) StartCoroutine("FadeOut");
				startfadeout = true;

				if (RedeemText != null) { RedeemText.color = Color.white; }
				if (RedeemImage != null) { RedeemImage.color = Color.white; }
			} else {
				if (RedeemText != null) { RedeemText.color = Color.grey; }
				if (RedeemImage != null) { RedeemImage.color = Color.grey; }
			}
			yield return new WaitForSeconds(0.05f);
			
		}
	}
	// Update is called once per frame
    void Update () {

		// The button is hidden once a redeemed flag exists for the game code or, for non-game
		// rewards, for the challenge Id.
		var redeemObj = gameObject.transform.parent.parent.gameObject;
		var redeemObjButton = Helper.FindInChildren (redeemObj, "Redeem_button");
		
		if (rewardScript.dataToDisplay.isGameReward) {
		if (bufferme.HasKey (bufferme.GetString("current_gamecode") + "_redeemed")) {
			redeemObjButton.SetActive(false);
		}
		} else {
			var gameid = overallinterface.GetMyValueFromRootNode ("Id", overallinterface.challenge);
			if (bufferme.HasKey (gameid + "_redeemed")) {
				redeemObjButton.SetActive(false);
			}
		}

		if (text == null) 
			return;

		if (!TestScratchOn) { 
			TestScratchOn=true;
			StartCoroutine(TestScratch());
		}

		// After the fade starts, scratching stops and only the button colour keeps following the
		// progress.
		if (startfadeout) {
			if (GetScratchCompletedInSteps() > 30) {
				if (RedeemText != null) { RedeemText.color = Color.white; }
				if (RedeemImage != null) { RedeemImage.color = Color.white; }
			} else {
				if (RedeemText != null) { RedeemText.color = Color.grey; }
				if (RedeemImage != null) { RedeemImage.color = Color.grey; }
			}
			return;
		}

		Vector3 pos = Input.mousePosition;

		// After a stroke the texture is refreshed only on every third frame rather than every
		// frame.
		if (updategfx) {
		  countframes++;
		  if (countframes>2) {
		     countframes = 0;
		     updategfx = false;
		     text.SetPixels32(mycolors);
		     text.Apply();
			 StaticHelper.SetTextureOnGameObject (gameObject, text);
		  }
		}

		if (Input.GetMouseButtonDown(0)) {
			if (scratchtext.active) scratchtext.SetActive(false);
			// The one-pixel offset makes the first step differ from lastvec, so a plain click
			// still stamps the brush.
			lastvec = pos;
			lastvec.x=lastvec.x+1;
			down=true;
		}
		if (Input.GetMouseButtonUp(0)) {
			down = false;
		}

		if (down) {
			Vector3 destpos = pos;
			// Strokes are split into steps of at most 16 screen pixels so fast moves leave no
			// gaps. Example: a 40-pixel move gives 2.5, so count 3 and steps of about 13.3.
			float distanceTo = Vector3.Distance (destpos, lastvec)/16;
			int count = (int)distanceTo+1;
			Vector3 steps= (destpos - lastvec) / (float)count;
			destpos = lastvec;
			while (count != 0) {
				destpos = destpos + steps;
				count--;	

			if (destpos.x != lastvec.x || destpos.y != lastvec.y) {
			  lastvec = destpos;

			  float he = ((destpos.x - xstart)*xwidth)-16;
			  float te = ((destpos.y - ystart)*yheight)-16;
			  // miny and minx skip brush rows and columns hanging off the low edges; maxy caps
			  // rows at the top edge. Example: te = 240 gives 240+24-255 = 9, so maxy = 15 and
			  // rows 240..254 are stamped.
			  int miny = (int)te;
			  if (miny < 0)
				miny = -miny;
			  else
				miny = 0;
                int maxy = (int)te + 24 - (text.height - 1);
			  if (maxy > 0) {
				  maxy = 24 - maxy;
                  // A brush wholly past the edge skips this step; lastvec has already moved on.
                  if (maxy <= 0) { continue; }
              }
			  else { maxy = 24; }
			  int minx = (int)he;

			  if (minx < 0) minx = -minx; else minx = 0;
			  for (int i = miny; i < maxy; i++) {
				  // pixel is incremented before each write, so column he+j+1 is changed; the break
				  // keeps it inside the texture width.
				  int pixel = (int)te + i; pixel = (pixel * text.width) + (int)he + minx; ;
				  for (int j = minx; j < 24; j++) {
					  pixel++;
                      if ((int)he + j > text.width-2) { break; }
					  int condition = mycolors[pixel].a; condition -= mymask[i * 24 + j];
					  if (condition < 0) condition = 0;
					  mycolors[pixel].a = (byte)condition;
				  }
			  }
			  updategfx = true;
		   }
		 }
		}
	}

	/// <summary>
	/// Ten steps of 0.1 every 0.05 s reach full transparency in about half a second.
	/// </summary>
	IEnumerator FadeOut() {
		Image fullcolor = gameObject.GetComponent<Image>();
		Color mycol = fullcolor.color;
		while (mycol.a != 0) {
			mycol.a=mycol.a-0.1f;
			if (mycol.a<=0) mycol.a=0.0f;
			fullcolor.color=mycol;
			yield return new WaitForSeconds(0.05f);
		}
	}

	static int lastfoundvalue = 0;
	static int nrx = 0;
	static int nry = 0;
	static float stepx = 0f;
	static float stepy = 0f;
	static float nrofsamples = 0f;
	static float totalsamplevalue = 0;
	static float starty;
	static int jcnt;

	/// <summary>
	/// Samples a 25x25 grid spaced 10.24 pixels from offset 5, one row per call, summing alpha;
	/// after the 25th row it stores the cleared percentage and resets nrofsamples so the next call
	/// starts over, returning the previous result meanwhile. Example: all alpha 255 gives 100 -
	/// 255*100/256 ≈ 0.4, stored as 0.
	/// </summary>
	public static int GetScratchCompletedInSteps() {

		if (destroyed) return 0;

		if (text == null)
			return 0;

		if (nrofsamples == 0) {
			nrx = text.width / 10;
			nry = text.height / 10;
			stepx = text.width / (float)nrx;
			stepy = text.height / (float)nry;
			nrofsamples = 0;
			totalsamplevalue = 0;
			starty = 5;
			jcnt = 0;
		}

		float startx = 5;
		for (int i = 0; i < nrx; i++) {
			totalsamplevalue+=mycolors [(int)startx + ((int)starty) * text.width].a;
			nrofsamples++;
			startx += stepx;
		}
		starty += stepy;
		jcnt++;

		if (jcnt >= nry) {
			totalsamplevalue = 100 - (totalsamplevalue * 100 / (nrofsamples * 256)); 
			lastfoundvalue = (int)totalsamplevalue;
			nrofsamples = 0;
		}
		return lastfoundvalue;
	}

	/// <summary>
	/// Forces a fresh pass and steps until it completes; gives 80 when there is no texture and 0
	/// once the card was dismissed.
	/// </summary>
	public static int GetScratchCompleted() {

		if (destroyed) return 0;

		if (text == null)
			return 80;

		nrofsamples = 0;
		GetScratchCompletedInSteps();
		while (nrofsamples != 0) {
			GetScratchCompletedInSteps();
		}
		return lastfoundvalue;
	}


}
