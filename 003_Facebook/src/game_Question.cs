/*
 * Collects free-text feedback for a question and uploads it to the server as an Answer request
 * through BestHTTP. Any non-empty text counts as filled in, and every answer counts as correct.
 * Update refreshes the character display and swaps the check and quit buttons each frame. It also
 * caches the question text in a static field for the static QuitAndLoose. Because QuitAndLoose
 * cannot start coroutines, it raises startTimedSceneDispatcher, which Update turns into the score
 * counter and scene dispatch. A previously saved answer locks the input and leaves after three
 * seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using BestHTTP;
using System.Collections.Generic;

public class game_Question : ChallengeStatus
{
    InputField input;
    public Text displayText;
    public Text questionText;
    private ChallengeStatus challengeStatus;
    private Color origCol;
    private bool wasAlreadyAnswered = false;
    /// <summary>
    /// Set by the static QuitAndLoose and consumed by the next Update. Awake clears it so that a
    /// flag from an earlier scene is not acted on.
    /// </summary>
    static bool startTimedSceneDispatcher = false;
    private GameObject ButtonCheck;
    private GameObject ButtonQuit;
    /// <summary>
    /// Static copy of the question text, refreshed each frame in Update, so QuitAndLoose can send
    /// it without an instance.
    /// </summary>
    private static string _questionText = string.Empty;

    void Awake()
    {
        startTimedSceneDispatcher = false;
        ButtonCheck = Helper.FindInChildren(GameObject.Find("Canvas"), "ButtonCheck");
        ButtonQuit = Helper.FindInChildren(GameObject.Find("Canvas"), "ButtonQuit");
        challengeStatus = FindObjectOfType<ChallengeStatus>();
        input = FindObjectOfType<InputField>();
        origCol = displayText.color;

        overallinterface.LoadRealGameDetails();
        overallinterface.FillInChallengeNodeFromChallengeNr(-1);
    }

    void Start()
    {
        GameObject.Find("InputPlaceholder").GetComponent<Text>().text = localization.GetTextWithKey("ENTER_FEEDBACK", "Type your feedback here...");

        string currentAnswer = trip_portal.ChallengeLoadAnswer(bufferme.GetInt("current_challengenr"));
        // When an answer is restored, the input and page scrolling are disabled, and the scene is
        // left after three seconds.
        if (!string.IsNullOrEmpty(currentAnswer) && currentAnswer != "-1")
        {
            // Problem, this erases 9999 
            if ( currentAnswer == "9999")
            {
                challengeStatus.SetChallengeAnswer("                                                                                             ");
            }
            else
            {
                challengeStatus.SetChallengeAnswer(currentAnswer);
            }
            wasAlreadyAnswered = true;

            StartCoroutine("QuitAfterCertainTime");

            // if it was a win and he/she doesn't want to comment
            input.enabled = false;
            //don't allow scrolling to next pages
            FindObjectOfType<MovingParentMover>().enabled = false;
        }
    }

    IEnumerator TimedSceneDispatcher()
    {
        GameObject loadedobj = countscore.CreateScoreCounter();
        while (countscore.ScoreCounterRunning(loadedobj))
        {
            yield return null;
        }
        rewardScript.SceneDispatcher();
    }


    IEnumerator QuitAfterCertainTime()
    {
        yield return new WaitForSeconds(3f);
        overallinterface overall = overallinterface.GetOver().GetComponent<overallinterface>();
        StartCoroutine("TimedSceneDispatcher");
    }

    void Update()
    {
        // Shows the length minus 25. For example, 10 characters shows "-15" until the text counts
        // as filled in and "ok" replaces it.
        displayText.text = (input.text.Length-25).ToString();
        if (IsChallengeFilledIn())
        {
            ButtonCheck.SetActive(true);
            ButtonQuit.SetActive(false);
            displayText.text = "ok";
            Color greenI = new Color(49f / 255f, 157f / 255f, 34f / 255f);
            displayText.color = greenI;
        }
        else
        {
            ButtonCheck.SetActive(false);
            ButtonQuit.SetActive(true);
            displayText.color = origCol;
        }

        // Runs every frame so that _questionText is current whenever QuitAndLoose is called.
        _questionText = questionText.text;


        if (startTimedSceneDispatcher == true) {
            startTimedSceneDispatcher = false;
            StartCoroutine("TimedSceneDispatcher");
        }
    }


    public static void QuitAndLoose()
    {
        trip_portal.ChallengeSaveState(bufferme.GetInt("current_challengenr"));
        // An empty answer is saved. The stats are still recorded as a win, but the reward call
        // below passes false.
        trip_portal.ChallengeSetAnswer(bufferme.GetInt("current_challengenr"), string.Empty);


        playerstats.Game_EndOfChallengeStat(true, string.Empty, false, 0);
        // The same request as UploadAnswer, with an empty Answer. The dateTime value is appended
        // unescaped.
        string myString = trip_portal.BASEURL + "Answer?AnsweringUserId=" + bufferme.GetString("current_userid")
                    + "&QuestioningUserId=" + StaticHelper.GetGameDetailsAuthorId(bufferme.GetString("current_gamecode"))
                    + "&ChallengeId=" + MyExtensions.GetNamedItem_Value(overallinterface.challenge.Attributes, "Id", "challenge id not found in xml")
                    + "&Question=" + WWW.EscapeURL(_questionText)
                    + "&Answer="
                    + "&dateTime=" + System.DateTime.UtcNow;

        Uri uri = Helper.HTTP_Logger(myString);

        //send answer
        OnRequestFinishedDelegate onRequestDoneExit = RequestDoneExit;
        HTTPRequest httpRequest = checkinternet.put(uri, onRequestDoneExit);
        checkinternet.BestHTTPHeader(httpRequest);
        httpRequest.Send();

        //End challenge
        StaticHelper.ChallengeEnd_Reward_TripSave_Score(false, true);
        //Quit Now
        startTimedSceneDispatcher = true;
    }


    //: submit the question as an answer, good or bad?
    public void ButtonCheckPressed()
    {
        // Saving happens even for an already answered challenge. Only the upload, stats and reward
        // are skipped for it.
        if (challengeStatus.IsChallengeFilledIn())
        {
            timer_display.StopChallengeTimer();
            trip_portal.ChallengeSaveState(bufferme.GetInt("current_challengenr"));
            trip_portal.ChallengeSetAnswer(bufferme.GetInt("current_challengenr"), challengeStatus.GetChallengeAnswer());

            // A restored answer skips the upload and scoring and goes straight to the next
            // challenge or the map.
            if (!wasAlreadyAnswered)
            {
                playerstats.Game_EndOfChallengeStat(true, input.text, false, 0);
                UploadAnswer();

                StaticHelper.ChallengeEnd_Reward_TripSave_Score(challengeStatus.IsChallengeCorrect(), true);

                overallinterface overall = overallinterface.GetOver().GetComponent<overallinterface>();
                StartCoroutine("TimedSceneDispatcher");
            }
            else
            {
                SimpleSceneCalls.inst.GotoNextChallengeOrMap();
            }
        }
        else
        {
            string TreasureQuestionTitle = localization.GetTextWithKey("QUESTION_NEEDTOFILLIN_TITLE", "Not Yet!");
            string TreasureQuestionBody = localization.GetTextWithKey("QUESTION_NEEDTOFILLIN_BODY", "You need to provide an answer with at least 25 characters.");
            game_treasurehint_popup_missing.inst.Show(TreasureQuestionTitle, TreasureQuestionBody);
        }
    }

    public override bool IsChallengeFilledIn()
    {
        // One character is enough to count as filled in, so "ok" and the check button appear after
        // any input.
        const int minimumQuestionLenghtAllowed = 1;
        bool isFilledIn = input.text.Length >= minimumQuestionLenghtAllowed;
        return isFilledIn;
    }

    public override bool IsChallengeCorrect()
    {
        // Every answer counts as correct, so a submitted answer is rewarded as a win.
        return true;
    }

    public override string GetChallengeAnswer()
    {
        return input.text;
    }

    public override void SetChallengeAnswer(string answer)
    {
        input.text = answer;
    }

    public void UploadAnswer()
    {
        // Question and answer are URL-escaped so that spaces and ampersands in the text cannot
        // split the query.
        var myString = trip_portal.BASEURL + "Answer?AnsweringUserId=" + bufferme.GetString("current_userid")
            + "&QuestioningUserId=" + StaticHelper.GetGameDetailsAuthorId(bufferme.GetString("current_gamecode"))
            + "&ChallengeId=" + MyExtensions.GetNamedItem_Value(overallinterface.challenge.Attributes, "Id", "challenge id not found in xml")
            + "&Question=" + WWW.EscapeURL(questionText.text)
            + "&Answer=" + WWW.EscapeURL(input.text)
            + "&dateTime=" + System.DateTime.UtcNow;


        Uri uri = Helper.HTTP_Logger(myString);

        //send answer
        OnRequestFinishedDelegate onRequestDoneExit = RequestDoneExit;
        HTTPRequest httpRequest = checkinternet.put(uri, onRequestDoneExit);
        checkinternet.BestHTTPHeader(httpRequest);
        httpRequest.Send();
    }

    /// <summary>
    /// Only logs the response message; the challenge flow does not wait for this callback.
    /// </summary>
    static void RequestDoneExit(HTTPRequest req, HTTPResponse resp)
    {
        Debug.Log(resp.Message);
    }

    public void OnInfoButtonPressed()
    {
        // Hides the whole Canvas and stores "showinfo" as 0 in bufferme.
        bufferme.SetInt("showinfo", 0);
        GameObject.Find("Canvas").GetComponent<Canvas>().enabled=false;
    }
}
