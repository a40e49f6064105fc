/*
 * Runs a fill-in-the-letters challenge. The challenge XML is read from persistent storage, and its
 * Answer is given to LetterBoxPanel. The player's letters are checked when ButtonCheck is pressed,
 * or the challenge is skipped through Skip or a "button_answer" key in bufferme. A saved answer is
 * restored on Start and replays the outcome. The outcome routines only change colorCurrent, which
 * Update pushes to every visible letter box each frame. Both routines end in the score counter and
 * rewardScript.SceneDispatcher.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.IO;
using System.Xml;

public class game_FillIn : MonoBehaviour
{
    public game_FillIn inst;
    public bool isPureNumerical;
    private Color colorCurrent;
    public Color colorDefault;
    public Color colorRed;
    public Color colorGreen;
    private ChallengeStatus challengeStatus;
    private bool was_a_win = false;
    private InputField inputField;

    /// <summary>
    /// Cleared after the first checked answer, so repeated presses cannot save or score again.
    /// </summary>
    private bool sendonlyonce = true;

    private GameObject ButtonCheck;
    private GameObject ButtonQuit;

    public GameObject skipButton;

    void Awake()
    {
        ButtonCheck = Helper.FindInChildren(GameObject.Find("Canvas"), "ButtonCheck");
        ButtonQuit = Helper.FindInChildren(GameObject.Find("Canvas"), "ButtonQuit");
        inst = this;
        
        inputField = FindObjectOfType<InputField>();
        // The colour Update applies to the boxes; the routines change it to flash red or fade to
        // green.
        colorCurrent = colorDefault;

        challengeStatus = FindObjectOfType<ChallengeStatus>();
    }

    void FillChallengeInfo()
    {
        // Builds the path to Challenge.xml from the challenge image path. In the first branch,
        // "Page0/StoryBoardImage.jpg" or ".png" is stripped, then the result is passed to
        // MakeSureExistingDirectoryMatchesPath. In the second branch, "ChallengeImage.jpg" or
        // ".png" is stripped. Next, "_IntroStoryBoard" is removed, and the result is prefixed with
        // the game folder plus "/Resources/" and suffixed with "/Challenge".
        string Page0Dir = overallinterface.GetChallengeDirectory(overallinterface.challenge);

        //fix for 1.4.6 backward compatibility
        if (Page0Dir.Contains("Page0/"))
        {
            Page0Dir = Page0Dir.Replace("Page0/StoryBoardImage.jpg", string.Empty);
            Page0Dir = Page0Dir.Replace("Page0/StoryBoardImage.png", string.Empty);
            Page0Dir = overallinterface.MakeSureExistingDirectoryMatchesPath(Page0Dir);
        }
        else if ( Page0Dir.Contains("ChallengeImage.jpg") || Page0Dir.Contains("ChallengeImage.png"))
        {
            Page0Dir = Page0Dir.Replace("ChallengeImage.jpg", string.Empty);
            Page0Dir = Page0Dir.Replace("ChallengeImage.png", string.Empty);
        }

        string ActualImageFile = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/Resources/" +
                                    Page0Dir.Replace("_IntroStoryBoard", string.Empty) + "Answers/MultipleChoiceAnswerSound_";

        Page0Dir = overallinterface._CURRENTGAME + "/Resources/" + Page0Dir.Replace("_IntroStoryBoard", string.Empty) + "/Challenge";
        // The file must exist; File.ReadAllText throws if it does not, and Start then stops before
        // the answer is loaded.
        string template_result2 = File.ReadAllText(Application.persistentDataPath + "/" + Page0Dir + ".xml");

        XmlDocument doc = new XmlDocument();
        doc.LoadXml(template_result2);

        overallinterface.challenge_item = doc.SelectSingleNode("Challenge");
    }

    // Use this for initialization
    void Start()
    {
        FillChallengeInfo();
        // Without an Answer element, the fallback text becomes the correct answer and also decides
        // the keyboard type below.
        string content = MyExtensions.SelectSingleNode_InnterText(overallinterface.challenge_item, "Answer", "<Answer> not found");
        LetterBoxPanel.inst.correct_answer = content;

        string currentAnswerChallengeString = trip_portal.ChallengeLoadAnswer(bufferme.GetInt("current_challengenr"));
        // A saved answer means the challenge was already played. The outcome is replayed and
        // rewarded with false as the second argument, where the live check and Skip pass true.
        if (!string.IsNullOrEmpty(currentAnswerChallengeString) && currentAnswerChallengeString != "-1")
        {
            // Problem, this erases 9999 
            if ( currentAnswerChallengeString == "9999")
            {
                // The saved "9999" from Skip is passed on as a string of spaces instead.
                challengeStatus.SetChallengeAnswer("                                                                                             ");
            }
            else
            {
                challengeStatus.SetChallengeAnswer(currentAnswerChallengeString);
            }


            was_a_win = challengeStatus.IsChallengeCorrect();
            StaticHelper.ChallengeEnd_Reward_TripSave_Score(was_a_win, false);

            if ( was_a_win )
            {
                StartCoroutine(ShowCorrectAnswerRoutine());
            }
            else
            {
                StartCoroutine(ShowBadAnswerRoutine());
            }
        }


        // calculate a show numberic or not
        float temp;
        // For example, an answer "42" or "3.5" parses as a float and gets the number pad, while
        // "Paris" gets the default keyboard.
        isPureNumerical = float.TryParse(content, out temp);
        
        if (isPureNumerical)
        {
            inputField.keyboardType = TouchScreenKeyboardType.NumberPad;
        }
        else
        {
            inputField.keyboardType = TouchScreenKeyboardType.Default;
        }
    }

    // Update is called once per frame
    void Update()
    {
        LetterBoxPanel.inst.SetColorToAllVisible(colorCurrent);
        if(Input.GetKey(KeyCode.Return))
            inputField.DeactivateInputField();

        // The key is deleted before Skip runs, so one setting of it triggers a single skip.
        if (bufferme.HasKey("button_answer"))
        {
            bufferme.DeleteKey("button_answer");
            ButtonCheck.SetActive(false);
            Skip();
        }
    }

    public void ButtonCheckPressed()
    {
        ButtonCheck.SetActive(false);
        ButtonQuit.SetActive(true);
        Image buttonQuit_image = ButtonQuit.GetComponent<Image>();
        // The quit button becomes visible, at half opacity.
        buttonQuit_image.color = new UnityEngine.Color(1f, 1f, 1f, 0.5f); //#ffffff80

        LetterBoxPanel.showbuttonsnow = false;
        // Completeness and correctness are read from LetterBoxPanel, not from challengeStatus.
        // Incomplete boxes only show a localized popup.
        if (LetterBoxPanel.inst.IsChallengeFilledIn())
        {
            if ( sendonlyonce )
            {
                timer_display.StopChallengeTimer();
                trip_portal.ChallengeSetAnswer(bufferme.GetInt("current_challengenr"), LetterBoxPanel.inst.GetChallengeAnswer());
            
                was_a_win = LetterBoxPanel.inst.IsChallengeCorrect();
                StaticHelper.ChallengeEnd_Reward_TripSave_Score(was_a_win, true);

                if ( was_a_win)
                {
                    StartCoroutine(ShowCorrectAnswerRoutine());
                }
                else
                {
                    StartCoroutine(ShowBadAnswerRoutine());
                }
                playerstats.Game_EndOfChallengeStat(was_a_win, string.Empty, false, 0);
                sendonlyonce = false;
            }
        }
        else
        {
            string TreasureFillinTitle = localization.GetTextWithKey("FILLIN_NEEDTOFILLIN_FILLIN_TITLE", "Not Yet!");
            string TreasureFillinBody = localization.GetTextWithKey("FILLIN_NEEDTOFILLIN_FILLIN_BODY", "You need to fill in all the boxes before!");
            game_treasurehint_popup_missing.inst.Show(TreasureFillinTitle, TreasureFillinBody);
        }
    }

    public void Skip()
    {
        // Saves "9999" as the answer and always scores a loss. Unlike the check button, it does
        // not stop the timer and is not blocked by sendonlyonce.
        trip_portal.ChallengeSetAnswer(bufferme.GetInt("current_challengenr"), "9999");
                
        // stipped down from f button press
        was_a_win = false;
        StaticHelper.ChallengeEnd_Reward_TripSave_Score(was_a_win, true);

        if ( was_a_win )
        {
            StartCoroutine(ShowCorrectAnswerRoutine());
        }
        else
        {
            StartCoroutine(ShowBadAnswerRoutine());
        }
        playerstats.Game_EndOfChallengeStat(was_a_win, string.Empty, false, 0);
    }

    
    IEnumerator ShowBadAnswerRoutine()
    {
        inputField.enabled = false;
        LetterBoxPanel.inst.SetSmallBorderToAllVisible(false);
        // Steps of 1/60 up to 0.4 make about 24 passes, each waiting about 1/60 s, which is
        // roughly 0.4 s of flashing.
        for (float lerper = 0; lerper < 0.4f; lerper += 0.016666668f)
        {
            colorCurrent = colorRed;
            // sin/2 + 0.5 keeps alpha between 0 and 1 and pulses with the level time.
            colorCurrent.a = Mathf.Sin(Time.timeSinceLevelLoad * 20) / 2 + 0.5f;
            yield return new WaitForSeconds(0.016666668f);
        }
        // After the red flash, the correct answer is always shown, so a loss also ends through the
        // scene dispatch.
        StartCoroutine(ShowCorrectAnswerRoutine());
    }
    
    IEnumerator ShowCorrectAnswerRoutine()
    {
        inputField.enabled = false;
        LetterBoxPanel.inst.SetSmallBorderToAllVisible(false);

        LetterBoxPanel.inst.ShowCorrectAnswer();
        float seconds = 0.1f;
        // Sixty steps of 1/60 fade from default (on a win) or red (on a loss) to green. Each step
        // asks for only 0.1/60 s.
        for (float lerper = 0; lerper < 1; lerper += 0.016666668f)
        {
            if (was_a_win)
            {
                colorCurrent = Color.Lerp(colorDefault, colorGreen, lerper);
            }
            else
            {
                colorCurrent = Color.Lerp(colorRed, colorGreen, lerper);
            }
            yield return new WaitForSeconds(seconds / 60f);
        }

        yield return new WaitForSeconds(1f);
        OnPointerClick();
    }

    public void OnPointerClick()
    {
        // Started by name, so renaming TimedOnPointerClick breaks this call without a compile
        // error.
        StartCoroutine("TimedOnPointerClick");
    }

    IEnumerator TimedOnPointerClick()
    {
        Debug.Log("TimedOnPointerClick");
        GameObject loadedobj = countscore.CreateScoreCounter();
        while (countscore.ScoreCounterRunning(loadedobj))
        {
            yield return null;
        }
        rewardScript.SceneDispatcher();
    }
}
