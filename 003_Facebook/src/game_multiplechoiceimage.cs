/*
 * Runs one image-answer quiz challenge with up to six picture options. Awake reads the challenge,
 * loads each option's image into its slot, and shows only the slots whose image loaded. It then
 * places and scales the shown answers depending on how many loaded and on the screen's aspect
 * ratio, and picks up any stored answer. LoadImage fits and fades in the top picture. CheckAnswer
 * waits for a "button_answer" key in bufferme, records stats, and starts ShowAnswer. ShowAnswer
 * marks the chosen and the correct image, saves the challenge state, adds score on a fresh answer,
 * runs the score counter and dispatches the next scene. Start sets the question text.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Handles the overall logic of the Multiple Choice with Image questions.
/// 
/// This game type has a text question, which is usually complemented by an image.
/// The users has 6 possible answers, which also are images. The user is supposed to find the image that represents to correct answer to the question.
/// Depending on the number of image answers drawn into the scene, the layout slightly changes to adapt to both different number of answers and aspect ratios
/// </summary>
public class game_multiplechoiceimage : MonoBehaviour
{
	overallinterface overall;
	
	const int maxImages = 6;
	/// <summary>
	/// Counts only options whose image loaded. It picks the layout below.
	/// </summary>
	int nanswers = 0;
		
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
	/// True when a stored answer is replayed. This changes pauses in ShowAnswer and skips adding
	/// score.
	/// </summary>
	bool showresult;
	
	GameObject[] answers = new GameObject[6];
	/// <summary>
	/// Filled for all six slots in Awake.
	/// </summary>
	tk2dSlicedSprite[] sprtanswer = new tk2dSlicedSprite[6];
	
	Texture2D[] smalltexture = new Texture2D[6];
	
	/// <summary>
	/// -1 means no answer. The others are option slot indices.
	/// </summary>
	int savedAnswerInt = -1;
	int goodAnswerInt = -1;
	
	void Awake()
	{
        overallinterface.LoadRealGameDetails();
        overallinterface.FillInChallengeNodeFromChallengeNr(-1);
        
		// Cleared so a ContinueGame key left over from an earlier scene does not set ScreenHit on
		// the first Update.
		bufferme.DeleteKey("ContinueGame");
		
		cam = Camera.main;
		
		midborder = Helper.FindInChildren(GameObject.Find("top_anchor"), "midborder");
		
		answersanchor = Helper.FindInChildren(GameObject.Find("bottom_anchor"), "answers");
		
		overall = overallinterface.GetOver().GetComponent<overallinterface>();
			
		picture = Helper.FindInChildren(Helper.FindInChildren(GameObject.Find("top_anchor"), "topimage"), "stretchchild");
		
		mask = Helper.FindInChildren(picture, "mask").GetComponent<tk2dSprite>();
			
		question = Helper.FindInChildren(GameObject.Find("top_anchor"), "text").GetComponent<TextMesh>();
			
		// Offset from a 9:16-like ratio. It is about 0 at 1080x1920 and about 0.166 at 3:4.
		float aratio = (float)Screen.width / (float)Screen.height;
		aratio = ((aratio / 0.5633803f) - 1.0f) / 2.0f;
			
		midbordervec = midborder.transform.localPosition;
		midbordervec.y = aratio;
			
		Vector3 vec = answersanchor.transform.localPosition;
		// The answers anchor moves down as the screen gets wider. At 3:4 its y is about -0.151,
		// before the further -0.438 applied at the end of Awake.
		vec.y = -aratio / 1.1f;
		answersanchor.transform.localPosition = vec;
			
		// All six slots start hidden with their markers off. Only slots whose image loads are
		// shown again below.
		for (int i = 0; i < 6; i++)
		{
			smalltexture[i] = null;
			answers[i] = Helper.FindInChildren(GameObject.Find("bottom_anchor"), "answer" + (i + 1));
			answers[i].SetActive(false);
				
			sprtanswer[i] = answers[i].GetComponent<tk2dSlicedSprite>();
				
			Helper.FindInChildren(answers[i], "correction").SetActive(false);
			Helper.FindInChildren(answers[i], "wrong").SetActive(false);
		}
			
		imagepath = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/Resources/" + overallinterface.challenge.SelectSingleNode_InnterText("ChallengeImage", string.Empty);

        imagepath = imagepath.Replace("\\", "/");
        imagepath = overallinterface.MakeSureExistingDirectoryMatchesPath(imagepath);

        string amount = overallinterface.challenge.Attributes.GetNamedItem_Value("CorrectAnswer", "0");

        // On a missing or non-numeric attribute, TryParse leaves 0, so the first slot counts as
        // correct.
        int.TryParse(amount, out goodAnswerInt);
			
		int c = 0;
				
		// Each MultipleChoiceImageOptions node takes the next slot in document order even if its
		// image fails, so slot indices match option order and the CorrectAnswer index.
		foreach (System.Xml.XmlNode blin in overallinterface.challenge)
		{
			if (blin.Name == "MultipleChoiceImageOptions")
			{
				System.Xml.XmlNode imgtemp = blin.SelectSingleNode("MultipleChoiceAnswerImage");
				
				if (imgtemp != null)
				{
                    string smallimagepath = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/Resources/" + imgtemp.InnerText;
					
                    smallimagepath = smallimagepath.Replace("\\", "/");
                    smallimagepath = overallinterface.MakeSureExistingDirectoryMatchesPath(smallimagepath);

					smalltexture[c] = loadcorrespondingimage.LoadAndSetTexture(Helper.FindInChildren(answers[c], "image"), smallimagepath, true);
				
					// A failed load leaves the slot hidden and uncounted. A warning is logged only
					// for the first slot.
					if (smalltexture[c] == null)
					{
						if (c == 0)
							Debug.Log("WARNING: Check the images here: " + smallimagepath);
					}
					else
					{
						answers[c].SetActive(true);
						
						nanswers += 1;
					}
				}
				
				c += 1;
			}
		}
		
		// if number of answers is 2, pull answers closer together and make them bigger
		float aspectRatio = (float)Screen.width / (float)Screen.height;
			
		// to adapt models scale-distance relation for different aspect ratios
		float multiplier = aspectRatio / 0.66666f;
		Debug.Log("Multiplier:" + multiplier);
		
		// At 9:16, multiplier is 0.5625/0.66666, about 0.844, so wideness is about 0.356.
		float wideness = 0.3f / multiplier;
		if (nanswers == 2)
		{
			
			// Two answers sit at x = ±0.13. Their new y is each answer's current z minus 0.45
			// times the multiplier. The aspect branch below only moves three or four answers, so
			// these positions hold.
			answers[0].transform.position = new Vector3(-0.13f, answers[0].transform.position.z - (0.45f * multiplier), answers[0].transform.position.z);
			answers[1].transform.position = new Vector3(0.13f, answers[1].transform.position.z - (0.45f * multiplier), answers[1].transform.position.z);
				
		}

		// globaly make answers a little bit smaller if aspectratio is weird
		if (aspectRatio > 0.6f)
		{
			// At 3:4, multiplier is about 1.125, so the four slots get scale 0.75 + 0.0675 =
			// 0.8175. Slots five and six keep their scale.
			float bignessConstant = 0.75f + (0.06f * multiplier);
			
			float lower;
			
			lower = answers[0].transform.position.z - (0.45f * multiplier);
				
			answers[0].transform.localScale = new Vector3(bignessConstant, bignessConstant, bignessConstant);
			answers[1].transform.localScale = new Vector3(bignessConstant, bignessConstant, bignessConstant);
			answers[2].transform.localScale = new Vector3(bignessConstant, bignessConstant, bignessConstant);
			answers[3].transform.localScale = new Vector3(bignessConstant, bignessConstant, bignessConstant);
			
			if (nanswers == 3)
			{
				// Three or four answers go in one row at the same height, spread symmetrically
				// about x = 0.
				answers[0].transform.position = new Vector3(-0.2f, lower, answers[0].transform.position.z);
				answers[1].transform.position = new Vector3(-0.0f, lower, answers[1].transform.position.z);
				answers[2].transform.position = new Vector3(0.2f, lower, answers[1].transform.position.z);
			}
			
			if (nanswers == 4)
			{
				answers[0].transform.position = new Vector3(-0.23f, lower, answers[0].transform.position.z);
				answers[1].transform.position = new Vector3(-0.075f, lower, answers[1].transform.position.z);
				answers[2].transform.position = new Vector3(0.075f, lower, answers[1].transform.position.z);
				answers[3].transform.position = new Vector3(0.23f, lower, answers[1].transform.position.z);	
			}
		}
		// if aspect ratio is really wide spread the images more out and down!!
		else
		{
			// Below 0.6, which includes 9:16, the first four slots are scaled to 1.05. Three or
			// four answers go in two rows.
			float bignessConstant = 1.05f;
				
			answers[0].transform.localScale = new Vector3(bignessConstant, bignessConstant, bignessConstant);
			answers[1].transform.localScale = new Vector3(bignessConstant, bignessConstant, bignessConstant);
			answers[2].transform.localScale = new Vector3(bignessConstant, bignessConstant, bignessConstant);
			answers[3].transform.localScale = new Vector3(bignessConstant, bignessConstant, bignessConstant);
			
			float upper;
			upper = answers[0].transform.position.z - 0.31f;
			float lower;
			lower = answers[2].transform.position.z - 0.51f;
			
			if (nanswers == 3)
			{
				// Two on top at ±0.13 and the third centred below.
				answers[0].transform.position = new Vector3(-0.13f, upper, answers[0].transform.position.z);
				answers[1].transform.position = new Vector3(0.13f, upper, answers[1].transform.position.z);
				
				answers[2].transform.position = new Vector3(0.0f, lower, answers[2].transform.position.z);
			}
				
			if (nanswers == 4)
			{
				// A 2x2 grid at x = ±0.13.
				answers[0].transform.position = new Vector3(-0.13f, upper, answers[0].transform.position.z);
				answers[1].transform.position = new Vector3(0.13f, upper, answers[1].transform.position.z);
				
				answers[2].transform.position = new Vector3(-0.13f, lower, answers[0].transform.position.z);
				answers[3].transform.position = new Vector3(0.13f, lower, answers[1].transform.position.z);
			}
		}
		
		// Added after both branches, which overwrite the scale. At 9:16 two answers end at 1.05 +
		// 0.356, about 1.41.
		if (nanswers == 2)
		{
			answers[0].transform.localScale += new Vector3(wideness, wideness, wideness);
			answers[1].transform.localScale += new Vector3(wideness, wideness, wideness);
		}

		vec = answersanchor.transform.localPosition;
		vec.y -= 0.438f;
		answersanchor.transform.localPosition = vec;
			
		StartCoroutine(LoadImage());
			
		// Removed before CheckAnswer starts, so a stale key cannot end the wait at once.
		bufferme.DeleteKey("button_answer");
			
		// A stored answer is written back as "button_answer", so CheckAnswer replays the result at
		// once.
		if (!int.TryParse(trip_portal.ChallengeLoadAnswer(bufferme.GetInt("current_challengenr", 0)), out savedAnswerInt)) savedAnswerInt = -1;
			
		if (savedAnswerInt != -1)
		{
            bufferme.SetInt("button_answer", savedAnswerInt);
			showresult = true;
		}
			
		StartCoroutine(CheckAnswer());
	}
		
	void Start()
	{
		// Requires a Question child, because there is no fallback text. Line breaks become spaces
		// before wrapping.
		string res = overallinterface.challenge.SelectSingleNode("Question").InnerText;
			
		res = res.Replace("\n", " ");
		res = res.Replace("\r", " ");
			
		question.color = overallinterface.ChallengeQuestionTextColor;

		question.gameObject.TryWrap(res, false);
	}
		
	void Update()
	{
		if (bufferme.HasKey("infooverlay")) {return;}
			
		// While "infooverlay" is set, ContinueGame is ignored.
		if (bufferme.HasKey("ContinueGame"))
		{
			ScreenHit = true;
		}
	}
		
	IEnumerator CheckAnswer()
	{
		int lastfound = trip_portal.Hints_HowManyFound();
			
		// Polls every 0.1 s. The key comes either from Awake on a replay or from wherever a pick
		// writes it.
		while (!bufferme.HasKey("button_answer"))
		{
			yield return new WaitForSeconds(0.1f);
		}
			
		timer_display.StopChallengeTimer();
			
		savedAnswerInt = bufferme.GetInt("button_answer", 0);

		// The answer is saved before the result is shown, so a later load of this scene replays
		// it.
		trip_portal.ChallengeSaveAnswer(bufferme.GetInt("current_challengenr", 0), savedAnswerInt);
			
		string propertybag = "";
		propertybag = StatsHelper.AddPropertyBag(propertybag, StatsHelper.statProperties.UserAnswer.ToString() + "§" + savedAnswerInt);
		propertybag = StatsHelper.AddPropertyBag(propertybag, StatsHelper.statProperties.CorrectAnswer.ToString() + "§" + goodAnswerInt);

        // Stats are recorded here, before ShowAnswer, on both fresh and replayed answers.
        playerstats.Game_EndOfChallengeStat(savedAnswerInt == goodAnswerInt, goodAnswerInt.ToString(), false, savedAnswerInt);

        StartCoroutine(ShowAnswer((savedAnswerInt == goodAnswerInt)));
	}
		
	IEnumerator ShowAnswer(bool wasCorrect)
	{
		// A fresh pick waits 0.5 s before being marked. A replay marks it at once.
		if (!showresult) {yield return new WaitForSeconds(0.5f);}
			
		// Only the upper bound is checked before the index is used.
		if (savedAnswerInt < answers.Length)
		{
			Helper.FindInChildren(answers[savedAnswerInt], "correction").SetActive(wasCorrect);
			Helper.FindInChildren(answers[savedAnswerInt], "wrong").SetActive(!wasCorrect);
		}

		if (wasCorrect) bufferme.SetInt("gamewon", 1);
		else bufferme.SetInt("gamefailed", 1);

		yield return new WaitForSeconds(1.0f);
			
		// After 1 s, the correct slot gets its correction marker, whatever was picked.
		Helper.FindInChildren(answers[goodAnswerInt], "correction").SetActive(true);
		Helper.FindInChildren(answers[goodAnswerInt], "wrong").SetActive(false);
		
		if (showresult) { yield return new WaitForSeconds(0.8f); }
			
		// A win saves the challenge as finished. A loss saves it as not finished.
		if (wasCorrect)
			trip_portal.ChallengeSaveState(bufferme.GetInt("current_challengenr", 0));
		else
			trip_portal.ChallengeSaveStateNotFinished(bufferme.GetInt("current_challengenr", 0));
			
		rewardScriptData dataToDisplay = new rewardScriptData(wasCorrect, false);
		rewardScript.dataToDisplay = dataToDisplay;
			
		// Score is added only for a fresh answer, after a further 1 s, so a replay does not add it
		// a second time.
		if (!showresult)
		{
			yield return new WaitForSeconds(1.0f);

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
		
	IEnumerator LoadImage()
	{
		// The 0.12 s delay comes before the midborder position and the screen-based sizes are
		// applied.
		yield return new WaitForSeconds(0.12f);
			
		midborder.transform.localPosition = midbordervec;
			
		Vector3 vec = new Vector3(Screen.width, 0.0f, 0.0f);
		Vector3 vec2 = new Vector3(0.0f, 0.0f, 0.0f);
			
		vec = cam.ScreenToWorldPoint(vec);
		vec2 = cam.ScreenToWorldPoint(vec2);
			
		float imagemaxwidth = vec.x - vec2.x;
			
		GameObject topobj = Helper.FindInChildren(GameObject.Find("top_anchor"), "inner_anchor");
			
		GameObject botobj = Helper.FindInChildren(GameObject.Find("top_anchor"), "botimage");
			
		vec = botobj.transform.localPosition;
			
		Vector3 scl = midborder.transform.localScale;
			
		// Box height is botimage's depth below its parent, scaled by midborder's y scale. The
		// width above is the screen's world width.
		float imagemaxheight = (-vec.y * scl.y);
			
		texture = texturestack.LoadTextureStackFile(imagepath, true);
			
		float ratio = (float)texture.width / (float)texture.height;
		float ratiofit = imagemaxwidth / imagemaxheight;
			
		Vector3 myscale = picture.transform.localScale;	
		Vector3 mypos = picture.transform.position;
			
		mypos.y = botobj.transform.position.y + imagemaxheight / 2.0f;
			
		picture.transform.position = mypos;
			
		// Covers the box, with one side overflowing. A 1.0 x 0.5 box with an 800x600 image gives
		// 1.0 x 0.75.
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
			
		float coll = 1.0f; 
			
		while (coll > 0.0f)
		{
			// The step scales with fixedDeltaTime. At 0.02 it is 0.036, so the mask clears in 28
			// steps of 0.03 s.
			coll -= (0.03f * Time.fixedDeltaTime * 60);
                
			if (coll < 0.0f) { coll = 0.0f; }
			mask.color = new Color(0.0f, 0.0f, 0.0f, (coll));
			yield return new WaitForSeconds(0.03f);
		}
	}
}
