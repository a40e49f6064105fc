/*
 * Runs a ranked-answer quiz screen: on start it loads the question and options from the challenge
 * XML under the persistent data path, fills the first answer panels in file order and then swaps
 * their on-screen positions. Because only positions move, a panel's index stays its rank in the
 * file. A press, a timeout or the static QuitAndLoose saves the answer, and all of them route the
 * exit through the shared static ExitMeNow flag, which Update turns into the Exit coroutine. Start
 * also replays a stored result so a finished challenge goes straight to scoring.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Xml;
using System.IO;
using ZenlevanShared;

public class WeightedChallengeScript : MonoBehaviour
{
	public  Image			ChallengeImage;
	public  Image		    BlueToothNavigationBackground;
	
	public Text				 QuestionText;
	public Image			 ButtonBar;
	public Image			 BackButton;
	public Image 		     Infobutton;

    public GameObject[]      AnswerPanels;

    GameObject               ChallengeImageobj;
    List<Image>              CorrectIncorrectImages;
    string                   Question;
    public int               answerCount;

    int                       CorrectAnswer = 1;
    bool                      IsWon = true;

    List<Text> scores =  new List<Text>();

    overallinterface          overall;
    int                       IncrementalScore;
    bool                      OneButtonPressedSkipOthers;

    /// <summary>
    /// Static so that the static QuitAndLoose, which has no instance, can still ask the live screen
    /// to leave; Update clears it before starting Exit so the coroutine starts once.
    /// </summary>
    private static bool ExitMeNow;

    void Update()
    {
        if (ExitMeNow == true)
        {
            ExitMeNow = false;
            StartCoroutine(Exit());
        }

        // The "button_answer" key is handled as a timeout (9999); the guard in
        // OnAnswerButtonPressed stops it from scoring again on later frames.
        if (bufferme.HasKey("button_answer"))
        {
            OnAnswerButtonPressed(9999);
        }
    }

    void Awake()
    {
        // Reset here because the static flag keeps its value from an earlier visit to this screen.
        ExitMeNow = false;
        OneButtonPressedSkipOthers = false;
        ChallengeImageobj = Helper.FindInChildren(GameObject.Find("ImageMask"), "Image");
        overall = overallinterface.GetOver().GetComponent<overallinterface>();
        overallinterface.LoadRealGameDetails();
        overallinterface.FillInChallengeNodeFromChallengeNr(-1);
    }

	void Start()
	{
        CorrectIncorrectImages = new List<Image>();
		// LoadDesign depends on answerCount, which only LoadData sets, so this order must stay.
		LoadData();
		LoadDesign();


        bool loadothersceneplease = true;
        string indexsaved = trip_portal.ChallengeLoadAnswer(bufferme.GetInt("current_challengenr", 0)); // ex: -1 (dictionnaire inexistant), sinon l'index valide
        if (!string.IsNullOrEmpty(indexsaved) && indexsaved != "-1")
        {
            // A saved timeout turns off the success branch below, so "9999" never reaches
            // int.Parse and is never used as a panel index.
            if (indexsaved == "9999")
            {
                StartCoroutine(Exit());
                loadothersceneplease = false;
            }
        }
        if (loadothersceneplease && trip_portal.ChallengeState(bufferme.GetInt("current_challengenr", 0)) == 3) // 3=reussi
        {

            // A stored answer is a panel index, and that index is also the option's rank in the
            // file, so the same option is highlighted again after shuffling.
            int correctanswerindex = int.Parse(trip_portal.ChallengeLoadAnswer(bufferme.GetInt("current_challengenr", 0)));

            StaticHelper.LoadThemeImageInObject("CorrectOptionTab", AnswerPanels[correctanswerindex].GetComponent<Image>());
            // Turning off the EventSystem blocks all input, so a finished challenge cannot be
            // answered twice while Exit runs.
            GameObject.Find("EventSystem").SetActive(false);

            rewardScriptData data = new rewardScriptData(IsWon,false);
            rewardScript.dataToDisplay = data;
            
            StartCoroutine(Exit());        
        }
	}

    public void OnBackButtonPressed()
    {
        overall.OpenLastScenesUntil("game_gps_globalmap", "game_challengemap", string.Empty, string.Empty, string.Empty, string.Empty);
    }

    public void OnInfoButtonPressed()
    {
        bufferme.SetInt("showinfo", 0);
        GameObject.Find("Canvas").GetComponent<Canvas>().enabled = false;
    }

    /// <summary>
    /// value is the pressed panel's index, or 9999 for a timeout; only the first call counts
    /// because of OneButtonPressedSkipOthers.
    /// </summary>
    public void OnAnswerButtonPressed(int value)
    {
        if (OneButtonPressedSkipOthers)
        {
            return;
        }

        timer_display.StopChallengeTimer();

        int gainscore = 0;

        //if it wasn't a timeout (9999)
        if (value != 9999)
		{
            StaticHelper.LoadThemeImageInObject("CorrectOptionTab", AnswerPanels[value].GetComponent<Image>());
			// Rank 0 earns the most: with 4 options and IncrementalScore 25, index 0 gives
			// (4-1)*25 = 75, index 2 gives 25 and the last option gives 0.
			gainscore = (answerCount - (value + 1)) * IncrementalScore;

            StaticHelper.ChallengeEnd_Reward_TripSave_Score(true, true);
        }
		else
		{
            StaticHelper.ChallengeEnd_Reward_TripSave_Score(false, false);
		}

        // A timeout still reaches here with gainscore 0, so the score step always runs once per
        // answer.
        ScoresHelper.AddScore(gainscore, false);

        trip_portal.ChallengeSaveAnswer(bufferme.GetInt("current_challengenr", 0), value);
        playerstats.Game_EndOfChallengeStat(true, StatsHelper.statProperties.UserAnswer.ToString(), false, value);
        // Setting the flag only after saving means a second press in the same frame is still
        // ignored, since this method runs to the end before any other call.
        OneButtonPressedSkipOthers = true;
        ExitMeNow = true;
    }

    /// <summary>
    /// Records a loss with the same 9999 marker as a timeout but adds no score.
    /// </summary>
    public static void QuitAndLoose()
    {
        StaticHelper.ChallengeEnd_Reward_TripSave_Score(false,true);

        trip_portal.ChallengeSaveAnswer(bufferme.GetInt("current_challengenr", 0), 9999);
        playerstats.Game_EndOfChallengeStat(true, StatsHelper.statProperties.UserAnswer.ToString(), false, 9999);
        ExitMeNow = true;

    }

	void LoadData()
    {
        string _PathToChallenge = overallinterface.GetChallengeDirectory(overallinterface.challenge);

        // Strips an image file name from the challenge path so that only its directory is left
        // before "/Challenge.xml" is added.
        if (_PathToChallenge.Contains("Page0/"))
        {
            _PathToChallenge = _PathToChallenge.Replace("Page0/StoryBoardImage.jpg", string.Empty);
            _PathToChallenge = _PathToChallenge.Replace("Page0/StoryBoardImage.png", string.Empty);
            _PathToChallenge = overallinterface.MakeSureExistingDirectoryMatchesPath(_PathToChallenge);
        }
        else if (_PathToChallenge.Contains("ChallengeImage.jpg") || _PathToChallenge.Contains("ChallengeImage.png"))
        {
            _PathToChallenge = _PathToChallenge.Replace("ChallengeImage.jpg", string.Empty);
            _PathToChallenge = _PathToChallenge.Replace("ChallengeImage.png", string.Empty);
        }


        string _PathToFullChallenge = overallinterface._CURRENTGAME + "/Resources/" + _PathToChallenge.Replace("_IntroStoryBoard", string.Empty) + "/Challenge";
        string _ChallengeXml = File.ReadAllText(Application.persistentDataPath + "/" + _PathToFullChallenge + ".xml");
        XmlDocument _xmlDocChallenge = new XmlDocument();
        _xmlDocChallenge.LoadXml(_ChallengeXml);

        overallinterface.challenge_item = _xmlDocChallenge.SelectSingleNode("Challenge");
    
        Question = overallinterface.challenge_item.SelectSingleNode("Question").InnerText;
        Question = Question.Replace("\n", " ");
        Question = Question.Replace("\r", " ");

        QuestionText.color = overallinterface.ChallengeQuestionTextColor;
        QuestionText.text = Question;


        string incramscore = MyExtensions.GetNamedItem_Value(overallinterface.challenge_item.Attributes,"IncrementalScore", "0");
        IncrementalScore = int.Parse(incramscore);
        // 0 is also the fallback when the attribute is missing, so a missing value, 0 or 1 all
        // give 25 points per rank; a non-numeric value makes int.Parse throw.
        if (IncrementalScore == 0 || IncrementalScore == 1)
        {
            IncrementalScore = 25;
        }

        int counter = 0;
        foreach (XmlNode child in overallinterface.challenge_item)
        {
            if (child.Name == "WeightedChallengeOptions")
            {
                string answer = overallinterface.GetMyInnerTextFromRootNode("Text", child);
                // Options with empty Text are skipped without using a panel, so the ranks of the
                // options after them move up by one. The panel shows the Text value of the
                // option node.
                if (answer != string.Empty)
                {
                    AnswerPanels[counter].transform.Find("Answer").gameObject.GetComponent<Text>().text = answer;
                    counter++;
                }
            }
        }

        // answerCount sets both how many panels are shown and the top of the score scale.
        answerCount = counter;
    }

	void LoadDesign()
	{
        GameObject[] randomized = new GameObject[answerCount];
        foreach (GameObject panel in AnswerPanels)
        {
            panel.SetActive(false);
        }

        for (int i = 0; i < answerCount; ++i)
        {
            AnswerPanels[i].SetActive(true);
            randomized[i] = AnswerPanels[i];
        }

        // Twenty random swaps of localPosition among the shown panels; a swap can pick the same
        // panel twice and then does nothing. Objects and indexes stay in place, so scoring is not
        // affected.
        for (int i = 0; i < 20; i++)
        {
            int randomIndex = UnityEngine.Random.Range(0, randomized.Length);
            int randomIndex2 = UnityEngine.Random.Range(0, randomized.Length);
            Vector3 temp = randomized[randomIndex].transform.localPosition;
            randomized[randomIndex].transform.localPosition = randomized[randomIndex2].transform.localPosition;
            randomized[randomIndex2].transform.localPosition = temp;
        }

        StaticHelper.LoadThemeImageInObject("BackButton", BackButton);
        StaticHelper.LoadThemeImageInObject("ChallengeInfoButton", Infobutton);
		StaticHelper.LoadThemeImageInObject("ButtonBar", ButtonBar);
		StaticHelper.LoadThemeImageInObject("ChallengeBackground", BlueToothNavigationBackground);



        foreach (GameObject panel in AnswerPanels)
        {
            // Hidden panels keep their old look; only options in use get the text color and the
            // regular tab image.
            if (panel.activeInHierarchy == false)
            {
                continue;
            }
            panel.transform.Find("Text").GetComponent<Text>().color = overallinterface.MultipleChoiceAnswersTextColor;
            StaticHelper.LoadThemeImageInObject("RegularOptionTab", panel.GetComponent<Image>());
        }

        StaticHelper.LoadChallengeImageInObject("ChallengeImage",ChallengeImage);
        AspectRatioFitter aspectratiofitter = ChallengeImage.GetComponent<AspectRatioFitter>();

        if (aspectratiofitter)
        {
            aspectratiofitter.AdaptAspectRatioFromTexture();
        }

        QuestionText.color = overallinterface.ChallengeQuestionTextColor;
	}

    IEnumerator Exit()
    {
        // The 1.5 s pause keeps the highlighted answer on screen before the score counter appears.
        yield return new WaitForSeconds(1.5f);

        GameObject loadedobj = countscore.CreateScoreCounter();
        // Polls once per frame until the counter object reports it is done, and only then does
        // SceneDispatcher leave the screen.
        while (countscore.ScoreCounterRunning(loadedobj))
        {
             yield return null;
        }

        rewardScript.SceneDispatcher(false);
    }
}
