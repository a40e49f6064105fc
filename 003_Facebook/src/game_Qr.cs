/*
 * Runs a QR scan challenge. The expected code comes from the challenge's Identifier and the prompt
 * from its Text. Update polls the barcode value that Taltano_NatCam fills in, and the first
 * non-empty value ends the challenge, saves it, scores it, and shows the matching outcome. A saved
 * answer restored on Start is compared instead of the live scan. Both outcome routines run the
 * score counter, set the reward data and dispatch the next scene, and the shown flag lets only one
 * of them run.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class game_Qr : MonoBehaviour
{
    public Text QuestionText;

    bool nedToFillinText;
    string savedAnswer; //used when the user alread made attempts and exits, comming back to display the previously saved values (which are the answers)
    string correctAnswer;

    public Sprite correctSprite;

    /// <summary>
    /// Guards both outcome routines, so a restored answer and a later scan cannot dispatch twice.
    /// </summary>
    bool shown;
    /// <summary>
    /// Set when the challenge ends, so QrUpdate stops calling the end logic every frame.
    /// </summary>
    bool dontupdateanymore; //: It won't update anymore ;)


    void Awake()
    {
        shown = false;
        // Cleared so that a value from an earlier scan does not count as filled in on the first
        // frame.
        Taltano_NatCam.BarCodeValue = string.Empty;  
    }


    IEnumerator Start()
    {
        correctAnswer = overallinterface.GetMyInnerTextFromRootNode("Identifier", overallinterface.challenge);
        QuestionText.text = overallinterface.GetMyInnerTextFromRootNode("Text", overallinterface.challenge);

        string currentAnswerChallengeString = trip_portal.ChallengeLoadAnswer(bufferme.GetInt("current_challengenr"));
        // "-1" means no saved answer. Otherwise savedAnswer takes precedence in
        // IsChallengeCorrect.
        if (!string.IsNullOrEmpty(currentAnswerChallengeString) && currentAnswerChallengeString != "-1")
        {
            SetChallengeAnswer(currentAnswerChallengeString);
            bool was_a_win = IsChallengeCorrect();

            if ( was_a_win )
            {
                StartCoroutine(ShowCorrectAnswerRoutine());
            }
            else
            {
                StartCoroutine(ShowBadAnswerRoutine());
            }
        }
        yield return null;
    }

    void Update()
    {
        // Scanning is re-enabled once the how-to screen has been destroyed or hidden.
        if (!game_photo.ScanningAllowed)
        {
            GameObject gameObjecta = GameObject.Find("HowtoScreen");
            if (gameObjecta == null || !gameObjecta.activeInHierarchy)
            {
                game_photo.ScanningAllowed = true;
            }
        }

        QrUpdate();
    }


    void QrUpdate()
    {
        if ( dontupdateanymore )
        {
            return;
        }

        if (IsChallengeFilledIn())
        {
            EndTheChallengeAndWithFailOrWin();
        }
    }

    public void OnCancelButtonPressed()
    {
        // Cancel does not save the scanned value and passes false to the reward call. Skip saves
        // it and passes true.
        EndTheChallengeAndWithFailOrWin(false);
    }
    public void OnSkipButtonPressed()
    {
        EndTheChallengeAndWithFailOrWin(true);
    }

    void EndTheChallengeAndWithFailOrWin( bool addscore = true )
    {
        dontupdateanymore = true;
        if ( addscore )
        {
            trip_portal.ChallengeSetAnswer(bufferme.GetInt("current_challengenr"), GetChallengeAnswer());
        }
        bool played_won = IsChallengeCorrect();
        StaticHelper.ChallengeEnd_Reward_TripSave_Score(played_won, addscore);

        if ( played_won )
        {
            StartCoroutine(ShowCorrectAnswerRoutine());
        }
        else
        {
            StartCoroutine(ShowBadAnswerRoutine());
        }
        // The scanned value is passed to the stats, even on cancel.
        playerstats.Game_EndOfChallengeStat(played_won, GetChallengeAnswer(), false, 0);
    }

    IEnumerator ShowCorrectAnswerRoutine()
    {
        if (shown) yield break;
        shown = true;

        yield return new WaitForSeconds(0.2f);
        // Every object tagged "Finish" must carry an Image, or GetComponent returns null and the
        // assignment throws.
        foreach (GameObject go in GameObject.FindGameObjectsWithTag("Finish"))
        {
            go.GetComponent<Image>().sprite = correctSprite;
        }

        GameObject loadedobj = countscore.CreateScoreCounter();
        while (countscore.ScoreCounterRunning(loadedobj))
        {
            yield return null;
        }

        rewardScriptData dataToDisplay = new rewardScriptData(true, false);
        rewardScript.dataToDisplay = dataToDisplay;
        rewardScript.SceneDispatcher();
    }
    IEnumerator ShowBadAnswerRoutine()
    {
        if (shown) yield break;
        shown = true;

        yield return new WaitForSeconds(0.2f);
        GameObject loadedobj = countscore.CreateScoreCounter();
        while (countscore.ScoreCounterRunning(loadedobj))
        {
            yield return null;
        }
        rewardScriptData dataToDisplay = new rewardScriptData(false, false);
        rewardScript.dataToDisplay = dataToDisplay;
        rewardScript.SceneDispatcher();
    }

    public void OnHowtoOkButtonPressed()
    {
        GameSaver.data.ShowedQrHowtoScreen = true;
        GameObject gameObjecta = GameObject.Find("HowtoScreen");
        Destroy(gameObjecta);
    }

    bool IsChallengeCorrect()
    {
        // A saved answer, once set, decides correctness even if a new code is scanned.
        if ( savedAnswer != null )
        {
            return(savedAnswer == correctAnswer);
        }
        else
        {
            return (GetChallengeAnswer() == correctAnswer);
        }
    }

    bool IsChallengeFilledIn()
    {
        // Only an exactly empty value means nothing was scanned, so any non-empty string ends the
        // challenge.
        if ( Taltano_NatCam.BarCodeValue == string.Empty )
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    string GetChallengeAnswer()
    {
        return Taltano_NatCam.BarCodeValue;
    }

    void SetChallengeAnswer(string answer)
    {
        savedAnswer = answer;
    }
}
