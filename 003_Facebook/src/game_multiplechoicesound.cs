/*
 * Runs a multiple-choice challenge whose options are sound clips. LoadData reads the question and
 * correct index from the challenge XML, counts numbered answer sound files and loads each into its
 * panel; LoadDesign then shows that many panels. Pressing an answer marks correct and incorrect
 * options through AdjustInterface, records the result, plays a feedback sound and runs Exit, which
 * waits for the score counter and dispatches to the reward scene. Start replays a stored answer or
 * quit. The static QuitAndLoose sets ExitMeNow, which Update turns into an Exit coroutine.
 * KillSounds frees every loaded clip before leaving.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Xml;


public class game_multiplechoicesound : MonoBehaviour 
{
    public Image ChallengeImage;
    public Image BlueToothNavigationBackground;
    public Image questionBackground;
    public Text QuestionText;
    public Image ButtonBar;

    /// <summary>
    /// Panels are indexed by answer number: panel i plays answer sound i, and AdjustInterface marks
    /// answer value on panel value.
    /// </summary>
    public GameObject[] soundPanels;
    AudioSource[] allsources;
    /// <summary>
    /// Marker images inside each panel, in the same order as soundPanels.
    /// </summary>
    List<Image> CorrectIncorrectImages;

    string Question;
    public int answerCount = 0;
    bool IsWon = false;
    bool answerGiven = false;

    /// <summary>
    /// Starts at 1 and is replaced by LoadData with the XML CorrectAnswer attribute. int.TryParse
    /// sets it to 0 if that text is not a number. It is static so QuitAndLoose can report it.
    /// </summary>
    private static int CorrectAnswer=1;

    overallinterface overall;

    AudioClip[] soundClips;
    AudioClip answersound;

    /// <summary>
    /// Set by QuitAndLoose, which has no instance to start Exit on. Update starts Exit and clears
    /// the flag.
    /// </summary>
    static bool ExitMeNow = false;

		/// <summary>
		/// Records a loss with answer 9999, which Start treats as a quit when the challenge is
		/// reopened.
		/// </summary>
		public static void QuitAndLoose()
		{
			StaticHelper.ChallengeEnd_Reward_TripSave_Score(
				false, true);

			trip_portal.ChallengeSaveAnswer(bufferme.GetInt("current_challengenr"), 9999);
			
			playerstats.Game_EndOfChallengeStat(
				false, CorrectAnswer.ToString(), false, 9999);
			ExitMeNow=true;
		}
		
    void Awake()
    {
		// Statics outlive the scene, so a stale exit request is cleared here.
		ExitMeNow = false;
        overall = overallinterface.GetOver().GetComponent<overallinterface>();
        overallinterface.LoadRealGameDetails();
        overallinterface.FillInChallengeNodeFromChallengeNr(-1);

        soundClips = new AudioClip[soundPanels.Length];

        allsources = new AudioSource[soundPanels.Length];

        for (int i = 0; i < soundPanels.Length; i++)
        {
            allsources[i] = soundPanels[i].GetComponent<AudioSource>();
            soundClips[i] = null;
        }
        answersound = null;
    }

    void OnDestroy()
    {
    }
	
    void Start()
    {

        // Must be filled before the saved-answer branches below, which call AdjustInterface.
        CorrectIncorrectImages= new List<Image>();
        LoadData();

        foreach (GameObject go in soundPanels)
            {
        		CorrectIncorrectImages.Add(go.transform.Find("Image").gameObject.GetComponent<Image>());
				go.transform.Find("Image").gameObject.SetActive(false);

            }

        LoadDesign();  
		
		bool keepgoing = true;
			string saveanswer = trip_portal.ChallengeLoadAnswer(bufferme.GetInt("current_challengenr"));
			if(!string.IsNullOrEmpty(saveanswer) && saveanswer != "-1")
			{
				// A saved 9999 marks only the correct option, since AdjustInterface skips indices
				// outside the panel range, and then exits at once.
				if(saveanswer == "9999")
				{
					int value=0;
					int.TryParse(saveanswer, out value);
					AdjustInterface(value);
					keepgoing=false;
					StartCoroutine(Exit());
				}
			}
			if(keepgoing)
			{
				// State 3 replays the saved answer. The reward result is preset by comparing it
				// with CorrectAnswer, the EventSystem is switched off so no button reacts, and
				// Exit runs. int.Parse throws if the saved text is not a number. In any other
				// state the challenge stays playable.
				if(trip_portal.ChallengeState(bufferme.GetInt("current_challengenr")) == 3)
				{
					int value = int.Parse(trip_portal.ChallengeLoadAnswer(bufferme.GetInt("current_challengenr")));
					
					rewardScriptData dataToDisplay=new rewardScriptData(value == CorrectAnswer, false);
					rewardScript.dataToDisplay = dataToDisplay;
					
					AdjustInterface(value);
					
					GameObject.Find("EventSystem").SetActive(false);
					
					AdjustInterface(value);
					StartCoroutine(Exit());
				}
			}

    }

    void Update()
    {
		if (ExitMeNow)
		{
			ExitMeNow=false;
			StartCoroutine(Exit());
		}
		// An external "button_answer" key is consumed once and submitted as answer 9999, which
		// lies outside the panel range.
		if(bufferme.HasKey("button_answer"))
		{
			bufferme.DeleteKey("button_answer");
			OnAnswerButtonPressed(9999);
		}
    }

    /// <summary>
    /// Stops each source whose panel object still exists, then destroys every loaded answer clip
    /// and the feedback clip and clears the references.
    /// </summary>
    void KillSounds()
    {
        for (int i = 0; i < soundPanels.Length; i++)
        {
        	if (!Helper.IsDestroyed(soundPanels[i]))
        	{
	            allsources[i].Stop();
        	}
            if(soundClips[i]!=null)
            {
                Destroy(soundClips[i]);
                soundClips[i]=null;
            }
        }

        if (answersound != null)
        {
            Destroy(answersound);
            answersound = null;
        }
    }

    public void OnBackButtonPressed()
    {
        KillSounds();
        if (answersound != null)
        {
            Destroy(answersound);
            answersound = null;
        }
        overall.OpenLastScenesUntil("game_gps_globalmap", "game_challengemap", string.Empty, string.Empty, string.Empty, string.Empty);
    }

    public void OnInfoButtonPressed()
    {
			// Sets showinfo to 0 and hides the whole UI by disabling the Canvas component.
			bufferme.SetInt("showinfo", 0);
			GameObject.Find("Canvas").GetComponent<Canvas>().enabled = false;
    }

    public void OnPlayButtonPressed(int value)
    {
        // Plays the chosen panel and pauses all the others.
        for (int i = 0; i < soundPanels.Length; i++)
            {
        		if(i != value)
        		{
					soundPanels[i].GetComponent<IndividualSoundSystemScript>().Pause();
        		}
        		else
        		{
					soundPanels[i].GetComponent<IndividualSoundSystemScript>().PlayButtonClicked();
        		}

            }
    }

    public void OnAnswerButtonPressed(int value)
    {
		// Only the first answer counts; later presses, including a "button_answer" request, are
		// ignored.
		if (answerGiven)
			return;
		answerGiven = true;
		// AdjustInterface sets IsWon, so it has to run before IsWon is passed to the reward, sound
		// and statistics calls.
		AdjustInterface(value);
			timer_display.StopChallengeTimer();

			StaticHelper.ChallengeEnd_Reward_TripSave_Score(
				IsWon, true);

			StartCoroutine(LoadAnswerSound(IsWon));

			trip_portal.ChallengeSaveAnswer(bufferme.GetInt("current_challengenr"), value);
			playerstats.Game_EndOfChallengeStat(
				IsWon, CorrectAnswer.ToString(), false, value);
			StartCoroutine(Exit());
    }
	
    /// <summary>
    /// Paths whose file is missing are skipped. The file URL encodes spaces as %20. The new clip is
    /// assigned before the slot's previous clip is destroyed, and spatialBlend 0 plays it as 2D
    /// sound.
    /// </summary>
    IEnumerator LoadAnswerSound(string path, int count)
    {
        if (System.IO.File.Exists(path))
        {
            soundPanels[count].GetComponent<AudioSource>().Stop();
            WWW localwww = new WWW("file://" + path.Replace(" ", "%20"));

            while (!localwww.isDone)
            {
                yield return null;
            }
            AudioClip oldclip = soundClips[count];
            soundClips[count] = localwww.GetAudioClip(false);
            localwww.Dispose();

            soundPanels[count].GetComponent<AudioSource>().clip = soundClips[count];
			soundPanels[count].GetComponent<AudioSource>().spatialBlend = 0.0f;
            soundPanels[count].SetActive(true);

            if (oldclip != null)
            {
                Destroy(oldclip);
                oldclip = null;
            }
		}
    }

    private void LoadData()
    {
        // Strips the image file name to get the challenge directory; for example
        // "Ch1/ChallengeImage.png" becomes "Ch1/". Answer sounds are then sought at
        // Resources/Ch1/Answers/MultipleChoiceAnswerSound_0, _1 and so on, and Challenge.xml is
        // read from that directory, with "_IntroStoryBoard" removed.
        string imagepath = overallinterface.GetChallengeDirectory(overallinterface.challenge);

        if (imagepath.Contains("Page0/"))
        {
            imagepath = imagepath.Replace("Page0/StoryBoardImage.jpg", string.Empty);
            imagepath = imagepath.Replace("Page0/StoryBoardImage.png", string.Empty);
			imagepath = overallinterface.MakeSureExistingDirectoryMatchesPath(imagepath);
        }
        else if (imagepath.Contains("ChallengeImage.jpg") || imagepath.Contains("ChallengeImage.png"))
        {
            imagepath = imagepath.Replace("ChallengeImage.jpg", string.Empty);
            imagepath = imagepath.Replace("ChallengeImage.png", string.Empty);
        }

        string audiopath = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/Resources/" + imagepath.Replace("_IntroStoryBoard", string.Empty) + "Answers/MultipleChoiceAnswerSound_";
        imagepath = overallinterface._CURRENTGAME + "/Resources/" + imagepath.Replace("_IntroStoryBoard", string.Empty) + "/Challenge";

        string xmlString = System.IO.File.ReadAllText(Application.persistentDataPath + "/" + imagepath + ".xml");

        XmlDocument doc = new XmlDocument();
        doc.LoadXml(xmlString);
        overallinterface.challenge_item = doc.SelectSingleNode("Challenge");

        // The CorrectAnswer attribute must exist, because GetNamedItem's result is used without a
        // check.
        string correctanswer = overallinterface.challenge_item.Attributes.GetNamedItem("CorrectAnswer").Value;
        int.TryParse(correctanswer, out CorrectAnswer);
        Question = overallinterface.challenge_item.SelectSingleNode("Question").InnerText;
        // Line breaks become spaces so the question reads as one run of text.
        Question = Question.Replace("\n", " ");
        Question = Question.Replace("\r", " ");

		QuestionText.color = overallinterface.ChallengeQuestionTextColor;
        QuestionText.text = Question;

		StaticHelper.LoadChallengeImageInObject("ChallengeImage", ChallengeImage);
			AspectRatioFitter fitter = ChallengeImage.GetComponent<AspectRatioFitter>();
			if(fitter)
			{
				fitter.AdaptAspectRatioFromTexture();
			}

        int count = 0;
		// Probes indices from 0 and stops at the first one with neither a .wav nor an .mp3 file;
		// .mp3 wins when both exist. For example, _0.mp3, _1.wav and _3.wav give answerCount 2,
		// because the gap at 2 ends the scan. Loads run as coroutines, so clips may arrive after
		// LoadData returns.
		while(true)
		{
			if(!System.IO.File.Exists(audiopath+count+".wav") && !System.IO.File.Exists(audiopath+count+".mp3"))
			{
				break;
			}
			else
			{
				if(!System.IO.File.Exists(audiopath+count+".mp3"))
				{
					StartCoroutine(LoadAnswerSound(audiopath + count + ".wav", count));
				}
				else
				{
					StartCoroutine(LoadAnswerSound(audiopath + count + ".mp3", count));
				}
			}
			count++;
		}
        answerCount = count;
    }


    private void LoadDesign()
    {
        // Only the first answerCount panels are shown and given the regular tab image; the rest
        // stay hidden.
        foreach (GameObject go in soundPanels)
        {
            go.SetActive(false);
        }

        for (int i = 0; i < answerCount; i++)
        {
            soundPanels[i].SetActive(true);
        }

        StaticHelper.LoadThemeImageInObject("ButtonBar", ButtonBar);
        StaticHelper.LoadThemeImageInObject("ChallengeBackground", BlueToothNavigationBackground);
        StaticHelper.LoadThemeImageInObject("ChallengeQuestionBackground", questionBackground);

        foreach (GameObject go in soundPanels)
        {
            if (!go.active)
                continue;

            StaticHelper.LoadThemeImageInObject("RegularOptionTab", go.GetComponent<Image>());
        }
		StaticHelper.LoadChallengeImageInObject("ChallengeImage" ,ChallengeImage);
		{
			AspectRatioFitter fitter = ChallengeImage.GetComponent<AspectRatioFitter>();
			if(fitter)
			{
				fitter.AdaptAspectRatioFromTexture();
			}
			QuestionText.color = overallinterface.ChallengeQuestionTextColor;
		}
    }

    /// <summary>
    /// Stops and frees all sounds, waits 1.5 s, waits for the score counter, then dispatches to the
    /// reward scene.
    /// </summary>
    IEnumerator Exit()
    {
        KillSounds();

        if (answersound != null)
        {
            Destroy(answersound);
            answersound = null;
        }

        yield return new WaitForSeconds(1.5f);
        GameObject loadedobj = countscore.CreateScoreCounter();
        while(countscore.ScoreCounterRunning(loadedobj))
        {
            yield return null;
        }
        rewardScript.SceneDispatcher();
    }

	/// <summary>
	/// On a match, the chosen panel gets the correct tab and marker and IsWon becomes true.
	/// Otherwise the correct option is highlighted, and the chosen one gets the incorrect marker
	/// only if it is a valid panel index. For example, value 2 with CorrectAnswer 1 marks panel 1
	/// correct and panel 2 incorrect, while 9999 marks only panel 1.
	/// </summary>
	private void AdjustInterface(int value)
	{
		if (value == CorrectAnswer)
		{
			StaticHelper.LoadThemeImageInObject("CorrectOptionTab" ,soundPanels[value].GetComponent<Image>());
			soundPanels[value].transform.Find("Text").gameObject.SetActive(false);
			CorrectIncorrectImages[value].gameObject.SetActive(true);
			StaticHelper.LoadThemeImageInObject("CorrectAnswer" ,CorrectIncorrectImages[value]);
			IsWon=true;
		}
		else
		{
			soundPanels[CorrectAnswer].transform.Find("Text").gameObject.SetActive(false);
			if(value>=0 && value<soundPanels.Length)
				soundPanels[value].transform.Find("Text").gameObject.SetActive(false);
			if(value>=0 && value<soundPanels.Length)
			{
				CorrectIncorrectImages[value].gameObject.SetActive(true);
			}
			CorrectIncorrectImages[CorrectAnswer].gameObject.SetActive(true);
			StaticHelper.LoadThemeImageInObject("CorrectAnswer" ,CorrectIncorrectImages[CorrectAnswer]);
			if(value>=0 && value<soundPanels.Length)
			{
				StaticHelper.LoadThemeImageInObject("IncorrectAnswer" , CorrectIncorrectImages[value]);
			}
			StaticHelper.LoadThemeImageInObject("CorrectOptionTab", soundPanels[CorrectAnswer].GetComponent<Image>());
			IsWon=false;
		}
	}

    IEnumerator LoadAnswerSound(bool iswon)
    {
        GetComponent<AudioSource>().Stop();
        string correctaudiopath = string.Empty;
			// Uses the .mp3 feedback sound in the game root directory when it exists, and
			// otherwise the .wav path, which is not checked.
			if(System.IO.File.Exists(Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/" + overallinterface.currentgamerootdir + "/CorrectAnswerAudio.mp3"))
			{
				correctaudiopath = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/" + overallinterface.currentgamerootdir + "/CorrectAnswerAudio.mp3";
			}
			else
			{
				correctaudiopath = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/" + overallinterface.currentgamerootdir + "/CorrectAnswerAudio.wav";
			}
        string incorrectaudiopath = string.Empty;
			if(System.IO.File.Exists(Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/" + overallinterface.currentgamerootdir + "/IncorrectAnswerAudio.mp3"))
			{
				incorrectaudiopath = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/" + overallinterface.currentgamerootdir + "/IncorrectAnswerAudio.mp3";
			}
			else
			{
				incorrectaudiopath = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/" + overallinterface.currentgamerootdir + "/IncorrectAnswerAudio.wav";
			}

        WWW localwww = null;
        if(iswon)
            localwww = new WWW("file://" + correctaudiopath.Replace(" ", "%20"));
        else
                localwww = new WWW("file://" + incorrectaudiopath.Replace(" ", "%20"));

        while(!localwww.isDone)
        {
            yield return null;
        }
        // Plays on this object's AudioSource; the previous feedback clip is destroyed only after
        // the new one is assigned.
        AudioClip oldclip = answersound;
        answersound = localwww.GetAudioClip(false);
        localwww.Dispose();
        GetComponent<AudioSource>().clip = answersound;
		GetComponent<AudioSource>().spatialBlend = 0.0f;
        GetComponent<AudioSource>().Play();
        
        if(oldclip!=null)
        {
            Destroy(oldclip);
            oldclip=null;
        }
    }
}
