/*
 * Runs one four-option text quiz challenge and plays out its result. Awake reads the challenge,
 * lays out the question area and answer buttons for the screen's aspect ratio, and loads any
 * answer already stored for this challenge. Awake also starts two coroutines: LoadImage, which
 * fits and fades in the top picture, and CheckAnswer, which waits for a "button_answer" key in
 * bufferme. Once the key appears, ShowAnswer marks the chosen and the correct button, saves the
 * challenge state, adds score on a fresh answer, runs the score counter and then dispatches the
 * next scene. Start fills the question and option texts and hides unused buttons.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Handles the overall logic of the Multiple Choice game, which is built as a modefile to the main overworld.
/// 
/// This game type displays a text question and up to 4 different choices for an answer. After answering, the chosen answer is marked and the correct answer is highlighted.
/// A picture is also displayed on the top, which could be some kind of other information necessary for the question.
/// </summary>
public class game_multiplechoice : MonoBehaviour
{
	overallinterface overall;
	
	TextMesh question;
	
	tk2dSprite mask;
	
	GameObject picture;
	string imagepath;
	Texture2D texture;
	
	bool ScreenHit;
	
	Camera cam;
	
	GameObject midborder;
	GameObject answersanchor;
	Vector3 midbordervec;
	
	/// <summary>
	/// True when Awake finds a stored answer. The result is then replayed: ShowAnswer skips its
	/// first pause, adds an extra pause before saving, and adds no score.
	/// </summary>
	bool showresult;
	
	GameObject[] buttons = new GameObject[4];
	
	public TextMesh[] answers = new TextMesh[4];
	
	/// <summary>
	/// Per-button letter backgrounds. badbg is the default look and stays on for a wrong pick.
	/// goodbg is shown for a correct pick and, in the end, for the correct answer.
	/// </summary>
	GameObject[] goodbg = new GameObject[4];
	GameObject[] badbg = new GameObject[4];
	
	/// <summary>
	/// -1 means no answer. savedAnswerInt becomes the picked button index, and goodAnswerInt is
	/// read from the CorrectAnswer attribute.
	/// </summary>
	int savedAnswerInt = -1;
	int goodAnswerInt = -1;
	
    void Awake()
	{
        overallinterface.LoadRealGameDetails();
        overallinterface.FillInChallengeNodeFromChallengeNr(-1);
        
		cam = Camera.main;
		overall = overallinterface.GetOver().GetComponent<overallinterface>();
			
		answersanchor = Helper.FindInChildren(GameObject.Find("bottom_anchor"), "answers");
			
		midborder = Helper.FindInChildren(GameObject.Find("top_anchor"), "midborder");
		
		question = Helper.FindInChildren(midborder, "text").GetComponent<TextMesh>();
			
		picture = Helper.FindInChildren(Helper.FindInChildren(GameObject.Find("top_anchor"), "topimage"), "stretchchild");
		
		mask = Helper.FindInChildren(picture, "mask").GetComponent<tk2dSprite>();
			
		// Cleared here so a ContinueGame key left over from an earlier scene does not set
		// ScreenHit on the first Update.
		bufferme.DeleteKey("ContinueGame");
			
		// Offset from a 9:16-like ratio. At 1080x1920, 0.5625/0.5633803 is about 0.998, which
		// gives about -0.0008. At 3:4, 0.75/0.5633803 is about 1.331, which gives about 0.166.
		float aratio = (float)Screen.width / (float)Screen.height;
		aratio = ((aratio / 0.5633803f) - 1.0f) / 2.0f;
			
		// Only stored here. LoadImage applies it after its delay.
		midbordervec = midborder.transform.localPosition;
		midbordervec.y = aratio;
			
		Vector3 vec = answersanchor.transform.localPosition;
		vec.y = aratio / 2.1f;
		answersanchor.transform.localPosition = vec;
		
		// vec now holds the anchor's scale, not its position, and the loop divides by its y. At
		// 3:4 the scale y is 0.95 - 0.166*2.8, about 0.486.
		vec = answersanchor.transform.localScale;
		vec.y = 0.95f - (aratio * 2.8f);
		answersanchor.transform.localScale = vec;
			
		GameObject current;
		Vector3 scl;
			
		for (int i = 0; i < 4; i++)
		{
			buttons[i] = Helper.FindInChildren(GameObject.Find("bottom_anchor"), "answer" + (i + 1));
			
			// Each text and marker's y scale is divided by the anchor's y scale so it is not
			// squashed. At 3:4 each is stretched by about 2.06.
			current = Helper.FindInChildren(buttons[i], "answer");
			scl = current.transform.localScale;
			scl.y /= vec.y;
			current.transform.localScale = scl;
			
			current = Helper.FindInChildren(Helper.FindInChildren(buttons[i], "goodbg"), "Letter");
			scl = current.transform.localScale;
			scl.y /= vec.y;
			current.transform.localScale = scl;
			
			current = Helper.FindInChildren(Helper.FindInChildren(buttons[i], "badbg"), "Letter");
			scl = current.transform.localScale;
			scl.y /= vec.y;
			current.transform.localScale = scl;
			
			current = Helper.FindInChildren(buttons[i], "correction");
			scl = current.transform.localScale;
			scl.y /= vec.y;
			current.transform.localScale = scl;
			
			current = Helper.FindInChildren(buttons[i], "wrong");
			scl = current.transform.localScale;
			scl.y /= vec.y;
			current.transform.localScale = scl;
			
			answers[i] = Helper.FindInChildren(buttons[i], "answer").GetComponent<TextMesh>();

            answers[i].color = overallinterface.MultipleChoiceAnswersTextColor;
            Helper.FindInChildren(Helper.FindInChildren(buttons[i], "goodbg"), "Letter").GetComponent<TextMesh>().color = overallinterface.MultipleChoiceAnswersTextColor;
            Helper.FindInChildren(Helper.FindInChildren(buttons[i], "badbg"), "Letter").GetComponent<TextMesh>().color = overallinterface.MultipleChoiceAnswersTextColor;
                
			// Sets the button letters A to D on both the good and the bad background, so the
			// letter stays visible whichever one is shown.
			switch (i)
			{
				case 0:
					Helper.FindInChildren(Helper.FindInChildren(buttons[i], "goodbg"), "Letter").GetComponent<TextMesh>().text = "A";
					Helper.FindInChildren(Helper.FindInChildren(buttons[i], "badbg"), "Letter").GetComponent<TextMesh>().text = "A";
				break;
				case 1:
					Helper.FindInChildren(Helper.FindInChildren(buttons[i], "goodbg"), "Letter").GetComponent<TextMesh>().text = "B";
					Helper.FindInChildren(Helper.FindInChildren(buttons[i], "badbg"), "Letter").GetComponent<TextMesh>().text = "B";
				break;
				case 2:
					Helper.FindInChildren(Helper.FindInChildren(buttons[i], "goodbg"), "Letter").GetComponent<TextMesh>().text = "C";
					Helper.FindInChildren(Helper.FindInChildren(buttons[i], "badbg"), "Letter").GetComponent<TextMesh>().text = "C";
				break;
				case 3:
					Helper.FindInChildren(Helper.FindInChildren(buttons[i], "goodbg"), "Letter").GetComponent<TextMesh>().text = "D";
					Helper.FindInChildren(Helper.FindInChildren(buttons[i], "badbg"), "Letter").GetComponent<TextMesh>().text = "D";
				break;
			}
				
			Helper.FindInChildren(buttons[i], "correction").SetActive(false);
			Helper.FindInChildren(buttons[i], "wrong").SetActive(false);
				
			goodbg[i] = Helper.FindInChildren(buttons[i], "goodbg");
			badbg[i] = Helper.FindInChildren(buttons[i], "badbg");
				
			// Only goodbg is hidden, so every button starts on its bad background.
			goodbg[i].SetActive(false);
		}
			
		// The image file is looked up under the current game's Resources folder in
		// persistentDataPath, with backslashes turned into forward slashes.
		imagepath = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/Resources/" + overallinterface.challenge.SelectSingleNode_InnterText("ChallengeImage", string.Empty);

        imagepath = imagepath.Replace("\\", "/");
        imagepath = overallinterface.MakeSureExistingDirectoryMatchesPath(imagepath);

        // The attribute defaults to "0", so a missing attribute makes answer A correct. A
        // non-numeric value makes int.Parse throw.
        string amount = overallinterface.challenge.Attributes.GetNamedItem_Value("CorrectAnswer", "0");

        goodAnswerInt = int.Parse(amount);
			
		StartCoroutine(LoadImage());
			
		// Removed before CheckAnswer starts, so a stale key cannot end the wait at once.
		bufferme.DeleteKey("button_answer");
			
		string loadAnswer = trip_portal.ChallengeLoadAnswer(bufferme.GetInt("current_challengenr", 0));

        // A failed TryParse leaves 0 in the out value, so it is reset to -1 explicitly.
        if (!int.TryParse(loadAnswer, out savedAnswerInt))
        {
            Debug.Log("WARNING: ChallengeLoadAnswer = " + loadAnswer);
            savedAnswerInt = -1;
        }
			
		// A stored answer is written back as "button_answer", so CheckAnswer goes straight on to
		// replay the result.
		if (savedAnswerInt != -1) 
		{
            bufferme.SetInt("button_answer", savedAnswerInt);
			showresult = true;
		}
			
		StartCoroutine(CheckAnswer());
	}
		
	void Start()
	{
		// Line breaks become spaces before TryWrap so the text is wrapped only by TryWrap.
		string res = overallinterface.challenge.SelectSingleNode_InnterText("Question", "default question: What is the correct answer?");
			
		res = res.Replace("\n", " ");
		res = res.Replace("\r", " ");
			
		question.color = overallinterface.ChallengeQuestionTextColor;

		question.gameObject.TryWrap(res, false);

		int c = 0;
			
        // Options fill the buttons in document order. Empty options take no slot, so later ones
        // move up.
        foreach (System.Xml.XmlNode blin in overallinterface.challenge)
		{
			if (blin.Name == "MultipleChoiceOptions")
			{
				if (blin.InnerText != null)
				{
					if (blin.InnerText.Length > 0)
					{
						answers[c].gameObject.TryWrap(blin.InnerText, false);
						answers[c].color = overallinterface.MultipleChoiceAnswersTextColor;

						c += 1;
					}
				}
			}
		}
			
		// c is the count of filled options, and every button from there on is hidden.
		for (; c < 4; c++)
		{
			buttons[c].SetActive(false);
		}
	}
		
	void Update()
	{
		// While "infooverlay" is set, ContinueGame is ignored.
		if (bufferme.HasKey("infooverlay")) {return;}
			
		if (bufferme.HasKey("ContinueGame"))
		{
			ScreenHit = true;
		}
	}

	/// <summary>
	/// On a fresh answer, this pauses 0.8 s before marking the pick. On a replay, the mark appears
	/// at once.
	/// </summary>
	IEnumerator ShowAnswer(bool wasCorrect)
	{
		if (!showresult) {yield return new WaitForSeconds(0.8f);}

		// Only the upper bound is checked before the index is used.
		if (savedAnswerInt < badbg.Length)
		{
			badbg[savedAnswerInt].SetActive(!wasCorrect);
			goodbg[savedAnswerInt].SetActive(wasCorrect);
			Helper.FindInChildren(buttons[savedAnswerInt], "wrong").SetActive(!wasCorrect);
		}

		if (wasCorrect) bufferme.SetInt("gamewon", 1);
		else bufferme.SetInt("gamefailed", 1);

		yield return new WaitForSeconds(1.0f);
			
		// After 1 s, the correct button switches to goodbg and loses its wrong marker, whatever
		// was picked.
		badbg[goodAnswerInt].SetActive(false);
		goodbg[goodAnswerInt].SetActive(true);
		Helper.FindInChildren(buttons[goodAnswerInt], "wrong").SetActive(false);
		yield return new WaitForSeconds(0.4f);
			
		if (showresult) { yield return new WaitForSeconds(0.8f); }
			
		// A win saves the challenge as finished. A loss saves it as not finished.
		if (wasCorrect)
			trip_portal.ChallengeSaveState(bufferme.GetInt("current_challengenr", 0));
		else
			trip_portal.ChallengeSaveStateNotFinished(bufferme.GetInt("current_challengenr", 0));
			
		rewardScriptData dataToDisplay = new rewardScriptData(wasCorrect, false);
		rewardScript.dataToDisplay = dataToDisplay;
			
		playerstats.Game_EndOfChallengeStat(wasCorrect, goodAnswerInt.ToString(), false, savedAnswerInt);

		// Score is added only for a fresh answer, so a replay does not add it a second time.
		if (!showresult)
		{
			yield return new WaitForSeconds(0.5f);

			int addscore = 0;

			if (wasCorrect)
				addscore = overallinterface.Score_OnWin;
			else
				addscore = overallinterface.Score_OnFail;
				
			ScoresHelper.AddScore(addscore, false);

			yield return new WaitForSeconds(0.2f);
		}
            
        // Load ScoreCounter
    	GameObject loadedobj = countscore.CreateScoreCounter();
		// Waits one frame at a time until the score counter finishes, then hands off to the scene
		// dispatcher.
		while (countscore.ScoreCounterRunning(loadedobj)) { yield return null; }

		rewardScript.SceneDispatcher(false);
	}
		
	/// <summary>
	/// Polls every 0.1 s. The key comes either from Awake on a replay or from wherever a button
	/// press writes it.
	/// </summary>
	IEnumerator CheckAnswer()
	{
		int lastfound = trip_portal.Hints_HowManyFound();
			
		while (!bufferme.HasKey("button_answer"))
		{
			yield return new WaitForSeconds(0.1f);
		}
			
		timer_display.StopChallengeTimer();
			
		int answerToSave = bufferme.GetInt("button_answer", 0); 

		trip_portal.ChallengeSaveAnswer(bufferme.GetInt("current_challengenr", 0), answerToSave);
			
		savedAnswerInt = answerToSave;

		// The answer is saved before the result is shown, so a later load of this scene replays
		// it.
		StartCoroutine(ShowAnswer((answerToSave == goodAnswerInt)));
	}
		
	/// <summary>
	/// The 0.09 s delay comes before the midborder position and the screen-based sizes are applied.
	/// </summary>
	IEnumerator LoadImage()
	{
		yield return new WaitForSeconds(0.09f);
			
		midborder.transform.localPosition = midbordervec;
			
		// World width of the screen, found by projecting screen x = 0 and x = width through the
		// main camera.
		Vector3 vec = new Vector3(Screen.width, 0.0f, 0.0f);
		Vector3 vec2 = new Vector3(0.0f, 0.0f, 0.0f);
			
		vec = cam.ScreenToWorldPoint(vec);
		vec2 = cam.ScreenToWorldPoint(vec2);
			
		float imagemaxwidth = vec.x - vec2.x;
			
		GameObject topobj = Helper.FindInChildren(GameObject.Find("top_anchor"), "inner_anchor");
			
		GameObject botobj = Helper.FindInChildren(GameObject.Find("top_anchor"), "botimage");
			
		vec = botobj.transform.localPosition;
			
		Vector3 scl = midborder.transform.localScale;
			
		// Box height is the depth of botimage below its parent, scaled by midborder's y scale.
		float imagemaxheight = (-vec.y * scl.y);
			
		texture = texturestack.LoadTextureStackFile(imagepath, true);
			
		float ratio = (float)texture.width / (float)texture.height;
		float ratiofit = imagemaxwidth / imagemaxheight;
			
		Vector3 myscale = picture.transform.localScale;	
		Vector3 mypos = picture.transform.position;
			
		mypos.y = botobj.transform.position.y + imagemaxheight / 2.0f;
			
		picture.transform.position = mypos;
			
		// The picture covers the box, and one side overflows. With a 1.0 x 0.5 box (fit ratio 2),
		// an 800x600 image (ratio 1.33) becomes 1.0 x 0.75. A 1600x400 image (ratio 4) becomes 2.0
		// x 0.5.
		if (ratio < ratiofit)
		{
			myscale.x = imagemaxwidth;
			myscale.y = myscale.x / ratio;
		}
		else
		{
			myscale.y = imagemaxheight;
			myscale.x = myscale.y * ratio;
		}
			
		picture.transform.localScale = myscale;
			
		picture.GetComponent<Renderer>().material.SetTexture("_MainTex", texture);
			
		// The black mask fades from alpha 1 to 0 in steps of 0.03 every 0.03 s. That is 34 steps,
		// about one second.
		float coll = 1.0f; 
			
		while (coll > 0.0f)
		{
			coll -= (0.03f);
                
			if (coll < 0.0f) { coll = 0.0f; }
			mask.color = new Color(0.0f, 0.0f, 0.0f, (coll));
			yield return new WaitForSeconds(0.03f);
		}
	}

	void OnDestroy()
	{
	}
}
