/*
 * Lets the player type a location code to open a challenge, but only when the game identifies
 * locations by code. Awake finds the edit field and the digit sprites and starts keyboard editing.
 * Update caps the text at maxnrdigits and, once it is full, compares it with every challenge's
 * LocationIdentifier: a hit stores the challenge number and opens its scene, a miss tints the
 * digit boxes red and clears the input.
 */
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

public class game_enterpoi : MonoBehaviour {

	public int maxnrdigits = 4;

	public static TextMesh editfield;
	ni_edittext edittext;
	bool notdoubletest;
	tk2dSlicedSprite[] mycoloredsprites;

	GameObject POI_Image;
	GameObject POI_banner;
	GameObject POI_background;

	overallinterface overall;
	
	bool swaptonextscene = false;

	GameObject finder;

	void Awake() {
		Helper.DebugAwake(GetType().ToString());

		swaptonextscene = false;

		// editfield is static, so it is reset here; when the identifier type is not a code, finder
		// also stays null and Update does nothing.
		editfield = null;
		if (overallinterface.LocationIdentifierType!="AlphaNumericCode" && overallinterface.LocationIdentifierType!="NumericCode") {
			return;	
		}
		POI_Image = Helper.FindInChildren(gameObject.transform.parent.gameObject, "POI_Image");
		POI_banner = Helper.FindInChildren(gameObject.transform.parent.gameObject, "POI_banner");
		POI_background = Helper.FindInChildren(gameObject.transform.parent.gameObject, "POI_background");

		overall = overallinterface.GetOver().GetComponent<overallinterface>();

		finder = Helper.FindInChildren(gameObject, "editfield");

		editfield = finder.GetComponent<TextMesh>();
		edittext = finder.GetComponent<ni_edittext>();
		editfield.text = string.Empty;
		// for the return back to this screen
		bufferme.SetInt("comingfromgamedetails",1);


		mycoloredsprites = new tk2dSlicedSprite[maxnrdigits];

		// Sprites are looked up as pw1 through pwN and stored at index count-1, so pw1 lands at 0.
		for (int count=1;count<=maxnrdigits;count++) 
		{
			GameObject colorchanger = Helper.FindInChildren(gameObject, "pw" + count);
			
			mycoloredsprites[count-1] = colorchanger.GetComponent<tk2dSlicedSprite>();
		}

		edittext.StartEditing();

		Image POI_Image_Image = POI_Image.GetComponent<Image>();
		StaticHelper.LoadGameImageInObject("GameHeader", POI_Image_Image);

		Image POI_banner_Image = POI_banner.GetComponent<Image>();
		StaticHelper.LoadGameImageInObject("BluetoothNavigationTextBackground", POI_banner_Image);

		Image POI_background_Image = POI_background.GetComponent<Image>();
		StaticHelper.LoadGameImageInObject("BluetoothNavigationBackground", POI_background_Image);

		Helper.DebugAwake(GetType().ToString());

	}
	
	static void DialogFinished(bool result)
	{
	}

	
	// Update is called once per frame
	void Update () {
		if(finder == null)
		{
			return;
		}
		// If the static editfield has been cleared, it is fetched again from finder and this frame
		// is skipped.
		if(editfield == null)
		{
			editfield = finder.GetComponent<TextMesh>();
			edittext = finder.GetComponent<ni_edittext>();
			editfield.text = string.Empty;
			return;
		}
		if(editfield.text.Length > maxnrdigits)
		{
			// Input longer than the limit, e.g. 5 characters with maxnrdigits 4, is cut to its
			// first 4.
			editfield.text = editfield.text.Substring(0, maxnrdigits);
		}

		if (!notdoubletest &&  editfield.text.Length >= maxnrdigits) {
			
			int count = 0;
			int result=-1;

			// Determining a potential QRCodeContent from the XML from the Challenges node
			foreach (XmlNode currentroute in overallinterface.challengeroutes) {
				// count is the same flat index over all routes that game_endofgame reads as
				// current_challengenr; with no break, the last matching challenge wins.
				foreach (XmlNode challenge in currentroute.SelectSingleNode("Challenges"))
				{
					string QRCodeContent = overallinterface.GetMyValueFromRootNode("LocationIdentifier",challenge);
					if (QRCodeContent == editfield.text) 
					{
						result=count;
					}
					count++;
				}			
			}

			if (result!=-1) {
				// swaptonextscene makes the switch happen once, though Update keeps running while
				// the field stays full.
				if (!swaptonextscene) {
					bufferme.SetString("current_challenge_json", "we are in a challenge");
					bufferme.SetInt("current_challengenr", result);
					bufferme.SetInt("forcedscaler", game_button_selectchallenge.CalculateZoomOnDistance());
					bufferme.DeleteKey("current_challenge_json");
					
					bufferme.SetInt ("current_route_json", 1);
					// The on-screen keyboard is emptied, hidden and released before leaving this
					// screen.
					if (editfield.text.Length >= maxnrdigits && ni_edittext.keyboard != null) {
						ni_edittext.keyboard.text = string.Empty;
						ni_edittext.keyboard.active = false;
						ni_edittext.keyboard = null;
					}
					swaptonextscene=true;
					
					bool useTimer = false; // to catch situations with incorrect or missing setting for TimeLimit
					// A timer starts only when TimeLimit is set and not "0", no TiGTO_ key exists
					// for the current game code, a TiGT_ key does and no TiGA_ key does.
					if (overallinterface.GetMyValueFromRootNode("TimeLimit",null) != string.Empty && overallinterface.GetMyValueFromRootNode("TimeLimit",null) != "0") {
						if (bufferme.HasKey("TiGTO_"+bufferme.GetString("current_gamecode"))) {
							useTimer = false; // TimeLimitFail
						} else if (bufferme.HasKey("TiGT_"+bufferme.GetString("current_gamecode")) && !bufferme.HasKey("TiGA_"+bufferme.GetString("current_gamecode"))) {
							useTimer = true;
						} else {
							useTimer = false; // Timeout set by another challenge
						}
					}
					
					if (useTimer==true) {
						timer_timer.StartGlobaleTimer (string.Empty);
					}
					
					// determine the correct game
					if (!game_storyboard.SceneDispatcher()) {
						overall.OpenNextScene("game_storyboard", string.Empty);
					}
				}
			} else {
				for (int count2=0;count2<maxnrdigits;count2++) 
				{
					// Every digit box is tinted red to show the code matched no challenge.
					mycoloredsprites[count2].color = new Color(199f/256f,50f/256f,50f/256f);
				}
				edittext.ClearText();
				if (ni_edittext.keyboard != null) {
					ni_edittext.keyboard.text = string.Empty;
				}

			}
		}
	}
}
