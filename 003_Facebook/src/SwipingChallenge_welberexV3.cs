/*
 * Runs a swipe puzzle in which the same set of images is cut into strips, and the player scrolls
 * each strip until all strips show one image. Start loads the challenge's image list and
 * difficulty from XML, then LoadDesign builds the strips and shuffles them until they disagree.
 * Each frame, Update checks for a match. NextStep removes the matched image and rebuilds the
 * strips until only two images remain, and then the final match runs OnWin. Winning, cancelling or
 * an already answered challenge all raise the static startTimedSceneDispatcher flag, which Update
 * turns into a single run of TimedSceneDispatcher.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using System.IO;
using System.Xml;
using System.Linq;


public class SwipingChallenge_welberexV3 : MonoBehaviour {

	public Image background;
	public GameObject stackablePanelHorizontal;
	public GameObject stackablePanelVertical;
	public Transform GamePanelHorizontal;
	public Transform GamePanelVertical;
	public GameObject VerticalGame;
	public GameObject HorizontalGame;



	/// <summary>
	/// Set to the number of image nodes read from the XML and shown as the target in the score
	/// text.
	/// </summary>
	int scoreMAx;
	Texture2D[] textures;
	int ValidImage;
	List<int> finishedImages = new List<int> ();
	/// <summary>
	/// One strip per cut, rebuilt by every LoadDesign call; CheckMatch, CheckTouch and NextStep all
	/// iterate it.
	/// </summary>
	GameObject[] stackelement;
	public GameObject Hint;
	Camera defaultcamera;
	public GameObject greenborder;
	public GameObject redborder;

	overallinterface overall;
	public GameObject VerticalHelper;
	public GameObject HorizontalHelper;

	/// <summary>
	/// Index into textures and references of the image last matched by CheckMatch; -1 until a match
	/// is found.
	/// </summary>
	int lastImage = -1;
	public bool Vertical;

	bool touched;
	bool started;
	/// <summary>
	/// Number of strips, set from the challenge's Difficulty attribute in LoadXmlValues.
	/// </summary>
	int cuts = 3;
	/// <summary>
	/// Becomes true once the shuffle loop in LoadDesign leaves the strips disagreeing; NextStep
	/// clears it so Update stops checking while the board is rebuilt.
	/// </summary>
	bool wellMixed;
	/// <summary>
	/// Blocks Update's match check while strips are being built or shuffled; LoadDesign clears it
	/// only after shuffling.
	/// </summary>
	bool dontcheckyet =true;

	public Sprite[] references;

	public GameObject greyer;
	void Start ()
	{
		startTimedSceneDispatcher = false;
		greyer.SetActive (false);
		// CheckTouch first waits half a second before reading stackelement, so LoadDesign below
		// has already filled the array.
		StartCoroutine(CheckTouch());
		LoadXmlValues ();
		LoadDesign ();
	}

	void Awake() {

		// If this challenge already has a stored answer, the result is reported again and the exit
		// flow is queued instead of replaying.
		string challengeAnswer = trip_portal.ChallengeLoadAnswer (bufferme.GetInt ("current_challengenr", 0));

		if (!string.IsNullOrEmpty (challengeAnswer) && challengeAnswer != "-1") {
			bool challengeWon = challengeAnswer == "swiping_correct";
			StaticHelper.ChallengeEnd_Reward_TripSave_Score (challengeWon, false);
			startTimedSceneDispatcher = true;
		}
	}

	/// <summary>
	/// Reads each strip's current image name as an integer and returns true when every strip that
	/// has an image agrees; strips with no current image are skipped. On a match, the texture shown
	/// in the last strip is looked up in textures, and its index is stored in lastImage.
	/// </summary>
	bool CheckMatch(){
		GameObject checkrefenc = null;
		int firstone = -1;
		bool ourresult = true;
		foreach (GameObject go in stackelement) {
			checkrefenc = go;
			if (go.GetComponent<scrollcontrollerV3> ().currentImage != null) {
				if (firstone == -1) {
					firstone = Convert.ToInt32 (go.GetComponent<scrollcontrollerV3> ().currentImage.name);
				}
				if (Convert.ToInt32 (go.GetComponent<scrollcontrollerV3> ().currentImage.name) != firstone) {
					ourresult = false;
				}
			}
		}
		if (ourresult) {
			for (int dd = 0; dd < textures.Count (); dd++) {
				if (textures [dd] == Helper.FindInChildren (checkrefenc.GetComponent<scrollcontrollerV3> ().currentImage, "Image").GetComponent<Image> ().sprite.texture) {
					lastImage = dd;
				}
			}
		}
		return ourresult;
	}
	int score = 0;
	public Text scoreText;
	void Update() {
		// The flag is static, so it is consumed here once and TimedSceneDispatcher runs a single
		// time per raise.
		if (startTimedSceneDispatcher) {
			startTimedSceneDispatcher = false;
			StartCoroutine ("TimedSceneDispatcher");
		}

		scoreText.text = score +" / "+ scoreMAx;
		if(!dontcheckyet){
			if (wellMixed) {
				if (started) {
					if (CheckMatch ()) {
						// Set before NextStep so the same match is not handled again in the next
						// frame while the board is rebuilt.
						dontcheckyet = true;
						NextStep();

					}
				}
			}
		}

	}
	/// <summary>
	/// With more than two images left, credits one point, shows the matched image as a hint that
	/// slides away, drops that image from textures and rebuilds the strips from the rest. With two
	/// or fewer, the match ends the game through OnWin.
	/// </summary>
	void NextStep(){
		wellMixed = false;
		if (textures.Count () > 2) {
			greenborder.SetActive(true);
			// references still matches the old textures here, so lastImage points at the matched
			// sprite; LoadDesign rebuilds references afterwards.
			Helper.FindInChildren (Hint, "Hint").GetComponent<Image> ().sprite = references [lastImage];
			Hint.GetComponent<showAndHide> ().timer = 0;
			Hint.GetComponent<showAndHide> ().Seconds = 5;
			Hint.SetActive (true);
			StartCoroutine (SlideToTop (Hint, false, 2));

			score+=1;
			StartCoroutine (HideBorders (2));


			List<Texture2D> textureslist = new List<Texture2D> ();
			for (int y = 0; y < textures.Count (); y++) {
				if (y != lastImage) {
					textureslist.Add (textures [y]);
				}
			}
			textures = textureslist.ToArray ();
			textureslist = null;



			foreach(GameObject go in stackelement){
				// The old strips are destroyed at once so LoadDesign can create a fresh set in the
				// same panel.
				DestroyImmediate (go);
			}
			LoadDesign ();


		} else {
			OnWin ();
			print ("WON");
		}

	}

	/// <summary>
	/// Polls every half second until any strip reports a touch, then hides both helper overlays for
	/// good.
	/// </summary>
	IEnumerator CheckTouch(){
		while (!touched) {
			yield return new WaitForSeconds (0.5f);
			foreach (GameObject go in stackelement) {
				if (go.GetComponent<scrollcontrollerV3> ().touched == true) {
					touched = true;
					VerticalHelper.SetActive (false);
					HorizontalHelper.SetActive (false);
				}
			}
		}
	}

	bool CheckWin(){
		if (started) {
			bool win = true;
			foreach (GameObject go in GameObject.FindGameObjectsWithTag("SwipingElement")) {
				if (Convert.ToInt32 (go.GetComponent<scrollcontroller> ().currentImage.name) != ValidImage) {
					win = false;
				}
			}
			return win;
		}
		return false;
	}
	IEnumerator HideBorders(float timer){
		yield return new WaitForSeconds (timer);
		redborder.SetActive (false);
		greenborder.SetActive (false);
	}

	/// <summary>
	/// Gives back the main camera that LoadXmlValues turned off.
	/// </summary>
	void OnDestroy(){
		if (defaultcamera != null) {
			defaultcamera.enabled = true;
		}
	}
	/// <summary>
	/// Makes one sprite per remaining texture, activates the horizontal or vertical layout and
	/// creates cuts strips. Each strip is offset so that it shows its own slice: with a panel
	/// height of 600 and 3 cuts, the image children move by 0, 200 and 400. The strips are then
	/// shuffled until CheckMatch fails, so a round never starts solved.
	/// </summary>
	void LoadDesign(){
		dontcheckyet = true;

		references = new Sprite[textures.Count ()];

		for(int bf = 0; bf < textures.Count (); bf++){
			references [bf] = Sprite.Create (textures [bf], new Rect (0, 0, textures [bf].width, textures [bf].height), Vector2.zero);
		}

		int height = 0;
		int width = 0;
		if (Vertical == false) {
			VerticalGame.SetActive (false);

			// Only the dimension along which the strips are stacked is measured; the other
			// dimension stays 0.
			height = (int)(GameObject.Find ("GamePanelHorizontal").GetComponent<RectTransform> ().rect.height);
			VerticalHelper.SetActive (false);
		} else {
			HorizontalHelper.SetActive (false);
			HorizontalGame.SetActive (false);
			width = (int)(GameObject.Find ("GamePanelVertical").GetComponent<RectTransform> ().rect.width);
		}
		StaticHelper.LoadThemeImageInObject ("ChallengeBackground", background);
		stackelement = new GameObject[cuts];
		for(int i = 0; i < cuts; i++){
			GameObject eltfromlist;
			if (Vertical == false) {
				eltfromlist = Instantiate (stackablePanelHorizontal);
				eltfromlist.transform.SetParent (GamePanelHorizontal);
			} else {
				eltfromlist = Instantiate (stackablePanelVertical);
				eltfromlist.transform.SetParent (GamePanelVertical);
			}
			eltfromlist.transform.localScale = Vector3.one;

			eltfromlist.GetComponent<scrollcontrollerV3> ().Images = references;
			eltfromlist.GetComponent<scrollcontrollerV3> ().AmmountOfImages = textures.Count ();
			eltfromlist.GetComponent<scrollcontrollerV3> ().StartSpecific ();


			eltfromlist.transform.localPosition = new Vector3 (eltfromlist.transform.localPosition.x, eltfromlist.transform.localPosition.y, 0);
			stackelement [i] = eltfromlist;
			int bla = 0;
			foreach (var obj in eltfromlist.transform.GetComponentsInChildren<Image> ()) {
				if (obj.gameObject.name.Contains ("Image") && !obj.gameObject.name.Contains ("ImagePanel")) {
					if (Vertical == false) {
						obj.transform.localPosition +=  new Vector3 (0, (height / cuts)*i);
					} else {
						obj.transform.localPosition -=  new Vector3 ((width / cuts)*i, 0);
					}
				bla++;
				}
			}
		}

		//Challenge : Check if challenge already answered and exit challenge if true
		string challengeAnswer = trip_portal.ChallengeLoadAnswer (bufferme.GetInt ("current_challengenr", 0));

		if (!string.IsNullOrEmpty (challengeAnswer) && challengeAnswer != "-1") {
			bool challengeWon = challengeAnswer == "swiping_correct";
			StaticHelper.ChallengeEnd_Reward_TripSave_Score (challengeWon, false);
			startTimedSceneDispatcher = true;
		} else {
			// With more than two images shuffleMore is used, otherwise shuffle2; either way the
			// loop repeats until at least one strip differs.
			if (textures.Count () > 2) {
				while (!wellMixed) {
					print ("shuffle iteration : if 2 = works");
					foreach (GameObject go in stackelement) {
						go.GetComponent<scrollcontrollerV3> ().shuffleMore ();
					}
					if (CheckMatch () == false) {
						wellMixed = true;
					}
				}
			} else {
				while (!wellMixed) {
					foreach (GameObject go in stackelement) {
						go.GetComponent<scrollcontrollerV3> ().shuffle2 ();
					}
					if (CheckMatch () == false) {
						wellMixed = true;
					}
				}
			}
			foreach (GameObject go in stackelement) {
				// Set on every strip only after shuffling has finished.
				go.GetComponent<scrollcontrollerV3> ().OneTime = true;
			}
			dontcheckyet = false;
			started = true;
		}
	}
	IEnumerator CheckSoon(){
		if (textures.Count () > 2) {
			yield return new WaitForSeconds (0.01f);
		}
		dontcheckyet = false;
	}


	/// <summary>
	/// Final sequence after OnWin. The last matched image is shown and slides away, then lastImage
	/// is swapped between 0 and 1 so the other of the two remaining images is shown as well, and
	/// each one adds a point. For example, with 4 images, two NextStep rounds give a score of 2,
	/// and this routine brings it to 4.
	/// </summary>
	IEnumerator FinnishRoutine(bool won){
		if (won) {
			greenborder.SetActive (true);
		} else {
			redborder.SetActive (true);
		}


		print ("LastImage 1 : " + lastImage);
		if (lastImage > -1) {
			Helper.FindInChildren (Hint, "Hint").GetComponent<Image> ().sprite = references [lastImage];
		}
		Hint.GetComponent<showAndHide> ().timer = 0;
		Hint.GetComponent<showAndHide> ().Seconds = 10;
		Hint.SetActive (true);


		if (won) {
			StartCoroutine (HideBorders (2));
			yield return new WaitForSeconds (2);
			// Set before starting SlideToTop because that coroutine sets sliding only after its
			// first yield; otherwise the wait loop below would exit at once.
			sliding = true;
			StartCoroutine (SlideToTop (Hint, false, 0));
			while (sliding) {
				yield return new WaitForSeconds (0.05f);
			}
			score += 1;
		} else {
			yield return new WaitForSeconds (2);
		}
		if (lastImage == 1) {
			lastImage = 0;
		} else if (lastImage == 0) {
			lastImage = 1;
		}

		print ("LastImage 2 : " + lastImage);
		if (lastImage != -1) {
			Helper.FindInChildren (Hint, "Hint").GetComponent<Image> ().sprite = references [lastImage];
		}
		Hint.GetComponent<showAndHide> ().timer = 0;
		Hint.GetComponent<showAndHide> ().Seconds = 10;
		Hint.SetActive (true);

		if (won) {
			greenborder.SetActive (true);
			StartCoroutine (HideBorders (2));
			yield return new WaitForSeconds (2);
			sliding = true;
			// finishing is true here, so the grey overlay stays on until the scene is left.
			StartCoroutine (SlideToTop (Hint, true, 0));
			while (sliding) {
				yield return new WaitForSeconds (0.05f);
			}
			score += 1;
		} else {
			yield return new WaitForSeconds (2);
		}
		yield return new WaitForSeconds (1);

		startTimedSceneDispatcher = true;
	}

	/// <summary>
	/// Disables the shared main camera, then reads the swipingImage nodes of the current challenge
	/// and loads each image from the game's Resources folder under persistentDataPath. If the query
	/// throws, an empty node list is used, which leaves zero textures and a maximum score of 0.
	/// </summary>
	void LoadXmlValues(){
		overall = overallinterface.GetOver ().GetComponent<overallinterface> ();
		defaultcamera = Helper.FindInChildren (overallinterface.GetOver(), "Main Camera").GetComponent<Camera> ();
		defaultcamera.enabled = false;
		XmlNodeList ItemNodes = null;
		if (overallinterface.challenge == null) {
			overallinterface.FillInChallengeNodeFromChallengeNr (-1);
		}
		try{
			ItemNodes = overallinterface.challenge.SelectNodes ("SwipingChallengeItems/swipingImage");
		}catch(Exception e)
		{
			Debug.LogException (e);
			ItemNodes = new XmlDocument ().ChildNodes;
		}
		textures = new Texture2D[ItemNodes.Count];
		scoreMAx = ItemNodes.Count;
		int i = 0;
		foreach(XmlNode childNode in ItemNodes)
		{
			string filePath = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/Resources/" + childNode.InnerXml;
			filePath = overallinterface.MakeSureExistingDirectoryMatchesPath (filePath);
			textures [i] = StaticHelper.LoadTexture(filePath);

			i++;
		}
		ValidImage = 0;
		var DifficultyVar = overallinterface.challenge.Attributes.GetNamedItem_Value ("Difficulty", "Easy");
		Vertical = overallinterface.challenge.SelectSingleNode_InnterText ("Vertical", "false") == "false";
		if (DifficultyVar != null) {
			// Kids through Extreme map to 2 to 6 strips; a missing or unknown value falls through
			// to 3.
			switch (DifficultyVar) {
			case "Kids":
				cuts = 2;
				return;
			case "Easy":
				cuts = 3;
				return;
			case "Medium":
				cuts = 4;
				return;
			case "Hard":
				cuts = 5;
				return;
			case "Extreme":
				cuts = 6;
				return;
			}
		}
		cuts = 3;
	}

	/// <summary>
	/// Static, so it outlives this component; Update polls it every frame.
	/// </summary>
	static bool startTimedSceneDispatcher;
	bool dispatched = false;

	/// <summary>
	/// Records the win and marks the challenge as answered with "swiping_correct", which Awake and
	/// LoadDesign check on later visits, then plays the finish sequence.
	/// </summary>
	public void OnWin ()
	{
		if (overallinterface.challenge == null) {
			overallinterface.FillInChallengeNodeFromChallengeNr (-1);
		}
		timer_display.StopChallengeTimer ();

		//Challenge : Reward and Trip Save and Score
		StaticHelper.ChallengeEnd_Reward_TripSave_Score (true, true);

		//Challenge : Mark Challenge as Answered
		trip_portal.ChallengeSetAnswer (bufferme.GetInt ("current_challengenr", 0), "swiping_correct");

		//Stats : Report action to stats module
		playerstats.Game_EndOfChallengeStat(true,string.Empty,false);

		StartCoroutine(FinnishRoutine(true));
	}

	/// <summary>
	/// Records a loss with the answer "swiping_fail" and leaves without the finish animation.
	/// </summary>
	public void OnCancelButtonPressed() {
		playerstats.Game_EndOfChallengeStat(false,string.Empty,false);

		//Challenge : Reward and Trip Save and Score
		StaticHelper.ChallengeEnd_Reward_TripSave_Score (false, true);

		//Challenge : Mark Challenge as Answered
		trip_portal.ChallengeSetAnswer (bufferme.GetInt ("current_challengenr", 0), "swiping_fail");

		startTimedSceneDispatcher = true;
	}

	public void OnHintbuttonPressed(){
			Helper.FindInChildren (Hint, "Hint").GetComponent<Image> ().sprite = references [0];
			Hint.GetComponent<showAndHide> ().timer = 0;
			Hint.SetActive (true);

	}

	public void OnBack(){
		if (overallinterface.NoChallengeMap) {
			overallinterface.continue_skip_intro = false;

			overall.OpenLastScenesUntil ("game_intro");
		} else {
			overall.OpenLastScenesUntil ("game_challengemap","game_gps_globalmap","game_intro");
		}
	}
	public void HideHint(){
		Hint.SetActive (false);
	}

	IEnumerator showHelper(){
		while (Hint.activeInHierarchy) {
			yield return new WaitForSeconds (0.1f);
		}
		if (Vertical == false) {
			HorizontalHelper.SetActive (true);
		} else {
			VerticalHelper.SetActive (true);
		}
	}
	bool sliding;
	/// <summary>
	/// Each step, after the optional delay, shrinks the object by 0.04, lowers the image alpha by
	/// 0.03 and moves it toward the top right. It stops once the x scale goes below 0, which takes
	/// about 25 steps from a scale of 1. The move uses integer math: on a canvas 1000 wide, (1000 -
	/// 200) * 4 / 200 gives 16 units per step. The object's position, scale and colour are then
	/// restored and it is hidden.
	/// </summary>
	IEnumerator SlideToTop(GameObject obj,bool finishing = false, float delay = 0){
		yield return new WaitForSeconds(delay);
		Vector2 anchor = obj.GetComponent<RectTransform> ().anchoredPosition;
		Vector3 scale = obj.GetComponent<RectTransform> ().localScale;
		sliding = true;
		int realHeight = (int)(GameObject.Find ("Canvas").GetComponent<RectTransform> ().rect.height);

		int realWidth = (int)(GameObject.Find ("Canvas").GetComponent<RectTransform> ().rect.width);
		greyer.SetActive (true);
		while (true) {
			obj.GetComponent<RectTransform> ().localScale -= new Vector3 (4f/100f, 4f/100f, 4f/100f);
			var tempcolor = Helper.FindInChildren (obj, "Image").GetComponent<Image> ().color;
			Helper.FindInChildren (obj, "Image").GetComponent<Image> ().color = new Color (1, 1, 1, tempcolor.a -3f/100f);
			obj.GetComponent<RectTransform> ().anchoredPosition += new Vector2 ((realWidth - (realWidth / 5)) * 4 / 200, (realHeight - (realHeight / 5)) * 4/ 200);
			if (obj.GetComponent<RectTransform> ().localScale.x < 0) {
				break;
			}
			yield return new WaitForSeconds (0.01f);
		}
		if (finishing == false) {
			greyer.SetActive (false);
		}
		obj.SetActive (false);
		obj.GetComponent<RectTransform> ().anchoredPosition = anchor;
		obj.GetComponent<RectTransform> ().localScale = scale;
		Helper.FindInChildren (obj, "Image").GetComponent<Image> ().color = new Color (1, 1, 1, 1);

		sliding = false;
	}

	/// <summary>
	/// The dispatched guard lets this run once per component. It waits until the score counter has
	/// finished before handing off to the scene dispatcher.
	/// </summary>
	private IEnumerator TimedSceneDispatcher(){
		if (dispatched)
			yield break;

		dispatched = true;

		GameObject loadedobj = countscore.CreateScoreCounter();
		while (countscore.ScoreCounterRunning(loadedobj)){
			yield return null;
		}
		rewardScript.SceneDispatcher ();
	}
}
