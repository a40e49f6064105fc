/*
 * Runs a swiping puzzle built from images listed in the challenge XML. Start sets the
 * SwipingPanel's stroke count from the Difficulty attribute and picks portrait or landscape.
 * Update polls the panel until it reports a correct solution, then saves the result and runs
 * FinnishRoutine. That routine shows the solved image with a green border, waits for the score
 * counter and dispatches to the reward scene. A saved answer goes straight to that routine. Hints
 * show the currently snapped image, and the good-job methods fade the tagged line images in or
 * out.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;

public class game_challenge_SwipingPuzzle : MonoBehaviour 
{
	public Text questionText;
	public Texture2D[] textures;
	private SwipingPanel swipingPanel;

	public GameObject hintPanel;

	public GameObject SwipingPanelPortrair;
	public GameObject SwipingPanelLandscape;

	public static dimention dim;

	private SwipingPanel challengeStatus;

	/// <summary>
	/// Starts negative, so the first ShowHintPanel call with any real index always builds the
	/// sprite. Later calls rebuild it only when the index changes.
	/// </summary>
	private int lastShowedHint = -108108;
	private bool AlreadyFinished = false;
	/// <summary>
	/// True while FinnishRoutine runs, so Update cannot start it a second time.
	/// </summary>
	private bool FinnishRoutineRunning = false;
	
	
	private bool keepOnShowing;

	/// <summary>
	/// Amount added to the fade parameter on each pass of FadeToRoutine. The good-job methods
	/// overwrite it together with from.
	/// </summary>
	public float stepSize=0.09f;

	public GameObject greenBorders;
	private PixelPerfectLine[] lineImages;
	private float from;
	void Awake()
	{
		hintPanel.SetActive(false);
		LoadTexturesFromChallengeNode();
	}
	
	void LoadTexturesFromChallengeNode()
	{
		XmlNodeList swipingImage_Nodes = null;
		if (overallinterface.challenge == null)
		{
			overallinterface.FillInChallengeNodeFromChallengeNr(-1);
		}
		try
		{
			swipingImage_Nodes = overallinterface.challenge.SelectNodes("SwipingChallengeItems/swipingImage");
		}
		catch(XmlException)
		{
		}
		// Holds one texture per swipingImage node, in document order, so node order gives the
		// index used by the hint panel.
		textures = new Texture2D[swipingImage_Nodes.Count];

		int counter = 0;
		foreach(XmlNode node in swipingImage_Nodes)
		{

			// Each node's inner text is a path relative to the current game's Resources folder
			// under persistent data.
			string image_ab_path = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/Resources/" + node.InnerXml;
			image_ab_path = overallinterface.MakeSureExistingDirectoryMatchesPath(image_ab_path);
			textures[counter] = StaticHelper.LoadTexture(image_ab_path);


			counter++;
		}
	}


	IEnumerator Start()
	{

		// Maps difficulty to stroke count. A missing Difficulty attribute defaults to Easy, which
		// gives 3; a value not in this table makes the lookup throw.
		Dictionary<string, int> strokes = new Dictionary<string, int>()
		{
			{"Kids", 2}, 
			{"Easy", 3},
			{"Medium", 4},
			{"Hard", 5},
			{"Extreme", 6}
		};
		string difficulty = overallinterface.challenge.Attributes.GetNamedItem_Value ("Difficulty", "Easy");
		questionText.text= overallinterface.challenge.SelectSingleNode_InnterText ("Text", string.Empty);
		// A missing Vertical node reads as "false" and so gives landscape.
		bool landscapeMode = overallinterface.challenge.SelectSingleNode_InnterText ("Vertical", "false") == "false";

		SwipingPanelPortrair.SetActive (!landscapeMode);
		SwipingPanelLandscape.SetActive (landscapeMode);
		// The orientation panel is activated first because FindObjectOfType only returns active
		// objects.
		swipingPanel  = FindObjectOfType(typeof(SwipingPanel)) as SwipingPanel;

		dim=landscapeMode?dimention.Landscape:dimention.Portrait;
		swipingPanel.SetStrokeNumber(strokes[difficulty], landscapeMode);
		swipingPanel.SetTextures(textures);

		GameObject[] gos = GameObject.FindGameObjectsWithTag("Finish");
		lineImages=new PixelPerfectLine[gos.Length];
		int i=0;
		foreach(GameObject go in gos)
		{
			lineImages[i] = go.GetComponent<PixelPerfectLine>();
			i++;
		}

		// Hides the hint panel, starts fading the line images in, and hides the green borders.
		HideGoodJobPanel1 ();
		HideGoodJobPanel2 ();

		// challengeStatus is looked up only after the first frame ends. Update tests the
		// 0.2-second condition before calling it, so the && short-circuits until then.
		yield return new WaitForEndOfFrame ();
		challengeStatus = FindObjectOfType(typeof(SwipingPanel)) as SwipingPanel;

		string saved = trip_portal.ChallengeLoadAnswer(bufferme.GetInt("current_challengenr"));
		// A saved answer other than "-1" marks the puzzle finished and restores it into the panel.
		// The finish is then replayed without a second reward.
		if (!string.IsNullOrEmpty(saved) && saved != "-1")
		{
			AlreadyFinished = true;
			challengeStatus.SetChallengeAnswer(saved);
			StartCoroutine(FinnishRoutine());
		}
	}

	void Update()
	{
		if (
			AlreadyFinished==false && 
			Time.timeSinceLevelLoad > 0.2f && 
			FinnishRoutineRunning == false && 
			challengeStatus.IsChallengeCorrect())
		{
			AlreadyFinished = true;
			
			// Reward, save and timer stop happen only here; AlreadyFinished stops them repeating
			// on later frames.
			StaticHelper.ChallengeEnd_Reward_TripSave_Score(true, true);
			trip_portal.ChallengeSetAnswer(bufferme.GetInt("current_challengenr"), challengeStatus.GetChallengeAnswer());
			timer_display.StopChallengeTimer();
			StartCoroutine(FinnishRoutine());
		}
	}

	IEnumerator FinnishRoutine()
	{
		FinnishRoutineRunning = true;
		yield return new WaitForSeconds(0.1f);
		SetHintPanelBorder(true);	
		ShowHintPanel();
		yield return new WaitForSeconds(1.0f);
		GameObject loadedobj = countscore.CreateScoreCounter();
		while(countscore.ScoreCounterRunning(loadedobj))
		{
			yield return null;
		}
		rewardScript.SceneDispatcher();
		FinnishRoutineRunning = false;
		
	}
	
	public void OnCancelButtonPressed()
	{
		StaticHelper.ChallengeEnd_Reward_TripSave_Score(false, true);
		trip_portal.ChallengeSetAnswer(bufferme.GetInt("current_challengenr"), challengeStatus.GetChallengeAnswer());
		StartCoroutine("TimedOnCancelButtonPressed");
	}

	IEnumerator TimedOnCancelButtonPressed()
	{
		GameObject loadedobj = countscore.CreateScoreCounter();
		while(countscore.ScoreCounterRunning(loadedobj))
		{
			yield return null;
		}
		rewardScript.SceneDispatcher();
	}

	public void OnHintButtonPressed()
	{
		StartCoroutine(HintRoutine());
	}

	public void OnHintScreenPushed()
	{
		keepOnShowing = false;
	}

	IEnumerator HintRoutine()
	{
		PixelPerfectLine.globalDisable=true;
		keepOnShowing=true;
		SetHintPanelBorder(false);	
		ShowHintPanel();
		Stopwatch timer=new Stopwatch();
		timer.Start();
		while(keepOnShowing)
		{
			// Elapsed.Seconds is the whole-seconds part, so at 2.9 s it is still 2. The hint
			// therefore closes after three full seconds unless OnHintScreenPushed clears
			// keepOnShowing first. The check repeats every 0.05 s.
			if(timer.Elapsed.Seconds>2)
			{
				keepOnShowing=false;
			}
			yield return new WaitForSeconds(0.05f);
		}
		hintPanel.SetActive(false);
		PixelPerfectLine.globalDisable=false;
	}

	public void ShowHintPanel(int imageIndex = -1) 
	{
		// Lines stay disabled after this call; HintRoutine re-enables them when the hint closes.
		PixelPerfectLine.globalDisable=true;
		// -1 means show the image currently snapped by the panel's original stroke.
		if (imageIndex == -1)
		{
			SwipingStroke snapStroke = swipingPanel.swipingStrokeOriginal;

			imageIndex = snapStroke.GetSnappedImageIndex();
		}

		hintPanel.SetActive (true);

		if (imageIndex != lastShowedHint)
		{
			lastShowedHint = imageIndex;
			Image img = hintPanel.transform.GetChild(0).GetComponentInChildren<Image>();
			img.sprite = StaticHelper.SpriteFromTexture(textures[imageIndex]);
		}
	}
	
	public void SetHintPanelBorder(bool active) 
	{
		Helper.FindInChildren (hintPanel, "HintGreenBorder").SetActive (active);
	}
	
	public void OnHowtoOkButtonPressed()
	{
		FindObjectOfType<SwipingHowtoscreen>().HideScreen();
		GameSaver.data.ShowedSwipingHowtoscreen = true;
	}
	
	public void ShowGoodJobPanel1()
	{
		from=1;
		stepSize=0.2f;
		StartCoroutine("FadeToRoutine", -1.5f);
	}

	public void ShowGoodJobPanel2()
	{
		SetHintPanelBorder(true);	
		ShowHintPanel();
		UnityEngine.Debug.Log ("good job!");
		greenBorders.SetActive(true);
	}
	
	public void HideGoodJobPanel1()
	{
		hintPanel.SetActive(false);
		// Stops any running fade by name before restarting, since from and stepSize are shared
		// with the running coroutine.
		StopCoroutine("FadeToRoutine");
		from=0;
		stepSize=0.09f;
		StartCoroutine("FadeToRoutine", 1.5f);
	}
	
	public void HideGoodJobPanel2()
	{
		greenBorders.SetActive(false);
	}

	IEnumerator FadeToRoutine(float targetTransparance)
	{
		// Each pass of t yields once per line image, so the lines change one per frame. With from
		// 1, target -1.5 and step 0.2, alpha goes 1, 0.5, 0, -0.5 at t = 0, 0.2, 0.4, 0.6.
		for (float t = 0; t < 1;t+=stepSize)
		{
			for(int i=0 ; i<lineImages.Length;i++)
			{
				Color col=lineImages[i].color;
				col.a=Mathf.Lerp(from, targetTransparance, t);
				lineImages[i].color = col;
				yield return new WaitForEndOfFrame();
			}
		}
	}
}
