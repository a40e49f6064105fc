/*
 * Runs a true/false challenge. A button press stores the choice as an AnswerState, saves it
 * through trip_portal under the challenge number held in bufferme, scores it, and then
 * ShowAnswerSequence runs the score counter and hands off to rewardScript.SceneDispatcher. On
 * Start, a previously saved answer is parsed back, and the ending sequence is replayed without
 * saving again. The static QuitAndLoose records a loss from outside and raises the static
 * ExitMeNow flag, which the next Update turns into the losing sequence.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class game_Do : ChallengeStatus
{
    /// <summary>
    /// The member names are what GetChallengeAnswer saves and SetChallengeAnswer parses back, so
    /// renaming a member stops earlier saved answers from matching.
    /// </summary>
    public enum AnswerState : byte
    {
        not_filled_in,
        result_true,
        result_false,
    };

    /// <summary>
    /// Set after the first filled-in answer is handled, so a second button press cannot save or
    /// score the challenge again.
    /// </summary>
    private bool exitonce = false; 
    
    public AnswerState answerState = AnswerState.not_filled_in;
    private InputField inputField;
    private ChallengeStatus challengeStatus;

    /// <summary>
    /// Static because QuitAndLoose is static and cannot start a coroutine itself. Awake clears it
    /// so that a flag left from an earlier scene does not end this one at once.
    /// </summary>
    static bool ExitMeNow = false;

    void Awake()
    {
        ExitMeNow = false;
        inputField = FindObjectOfType<InputField>();
        challengeStatus = FindObjectOfType<ChallengeStatus>();
        overallinterface.LoadRealGameDetails();
        overallinterface.FillInChallengeNodeFromChallengeNr(-1);
    }

    void Start()
    {
        string currentAnswer = trip_portal.ChallengeLoadAnswer(bufferme.GetInt("current_challengenr"));
        
        // "-1" and "not_filled_in" are treated as no saved answer. Any other string goes to
        // SetChallengeAnswer, and a string that fails to parse leaves the state unset, so the
        // sequence plays as a loss.
        if ( !string.IsNullOrEmpty(currentAnswer) && currentAnswer != "-1" && currentAnswer != "not_filled_in")
        {
            challengeStatus.SetChallengeAnswer(currentAnswer);

            bool was_a_win = challengeStatus.IsChallengeCorrect();
            if ( was_a_win )
            {
                StartCoroutine(ShowAnswerSequence(true));
            }
            else
            {
                StartCoroutine(ShowAnswerSequence(false));
            }
        }
    }

    void Update()
    {
        if ( ExitMeNow )
        {
            ExitMeNow = false;
            StartCoroutine(ShowAnswerSequence(false));
        }
        // Holding Return ends editing of the input field, if one exists in the scene.
        if (Input.GetKey(KeyCode.Return) && inputField)
        {
            inputField.DeactivateInputField();
        }
    }

    public void ButtonTrue()
    {
        answerState = AnswerState.result_true;
        StateCheckAndEndSequence();
    }

    public void ButtonFalse()
    {
        answerState = AnswerState.result_false;
        StateCheckAndEndSequence();
    }

    public override bool IsChallengeCorrect()
    {
        return(answerState == AnswerState.result_true);
    }

    public override bool IsChallengeFilledIn()
    {
        return (answerState != AnswerState.not_filled_in);
    }

    public override string GetChallengeAnswer()
    {
        return answerState.ToString();
    }

    public override void SetChallengeAnswer(string answer)
    {
        // Enum.Parse accepts member names and numeric strings. "1" gives result_true, while "9999"
        // exceeds the byte range and throws OverflowException. An unknown name throws
        // ArgumentException. Both are only logged, and answerState keeps its previous value.
        try {
            answerState = (AnswerState)System.Enum.Parse(typeof(AnswerState), answer);
        }
        catch(System.ArgumentException) {
            Debug.LogFormat("'{0}' is not a member of AnswerState.", answer);
        }
        catch(System.OverflowException) {
            Debug.LogFormat("'{0}' is not a member of AnswerState.", answer);
        }
    }

    /// <summary>
    /// Saves the state, writes "9999" as the answer, and records a loss for both reward and stats.
    /// The visible ending is left to Update through ExitMeNow.
    /// </summary>
    public static void QuitAndLoose()
    {
        trip_portal.ChallengeSaveState(bufferme.GetInt("current_challengenr"));
        trip_portal.ChallengeSetAnswer(bufferme.GetInt("current_challengenr"), "9999");
        StaticHelper.ChallengeEnd_Reward_TripSave_Score(false, true);
        playerstats.Game_EndOfChallengeStat(false, string.Empty, false, 0);
        ExitMeNow = true;
    }

    void StateCheckAndEndSequence()
    {
        if ( exitonce )
        {
            return;
        }

        // Both answer buttons set answerState first, so this passes once either has been pressed.
        // The timer stops before the answer is saved and scored.
        if (challengeStatus.IsChallengeFilledIn())
        {
            timer_display.StopChallengeTimer();
            trip_portal.ChallengeSaveState(bufferme.GetInt("current_challengenr"));
            trip_portal.ChallengeSetAnswer(bufferme.GetInt("current_challengenr"), challengeStatus.GetChallengeAnswer());
            
            bool was_a_win = challengeStatus.IsChallengeCorrect();
            StaticHelper.ChallengeEnd_Reward_TripSave_Score(was_a_win, true);
            playerstats.Game_EndOfChallengeStat(was_a_win, string.Empty, false, 0);

            if ( was_a_win )
            {
                StartCoroutine(ShowAnswerSequence(true));
            }
            else
            {
                StartCoroutine(ShowAnswerSequence(false));
            }
            exitonce = true;
        }
    }

    /// <summary>
    /// Disables typing, then waits half a second. The reward data is set before the score counter
    /// is created, and the coroutine polls the counter each frame until it finishes before
    /// switching scenes.
    /// </summary>
    IEnumerator ShowAnswerSequence(bool won)
    {
        if (inputField != null)
        {
            inputField.enabled = false;
        }
        
        yield return new WaitForSeconds(0.5f);

        rewardScriptData dataToDisplay = new rewardScriptData(won, false);
        rewardScript.dataToDisplay = dataToDisplay;
        GameObject loadedobj = countscore.CreateScoreCounter();
        while (countscore.ScoreCounterRunning(loadedobj))
        {
            yield return null;
        }
        rewardScript.SceneDispatcher();
    }
}
