/*
 * Ends the round once the video timer runs low, but only after the player has tapped to start and
 * a short delay has passed. It then pauses play, opens the options on the TaltanoLinkScript, hides
 * the main panel and triggers the skip action. ForceQuit does the same steps without the skip or
 * the time check.
 */
using UnityEngine;

public class ADS_FindItemInVideo_EndGame : MonoBehaviour
{
    ADS_FindItemInVideo_Timer gameTimer;
    public GameObject endScreen;
    bool doCheckForEndOfVideo = false;
    TaltanoLinkScript taltanoLink;
    ADS_FindItemInVideo_PauseManager pause;
    public bool tapToStartTapped = false;
    public GameObject mainPanel;
    public OptionsPanelScript optionsPanelScript;
    float secondsAfterStartingVideoToStartCheckingTime = 2.0f;

    void Start()
    {
        gameTimer = GetComponent<ADS_FindItemInVideo_Timer>();
        taltanoLink = GameObject.Find("TaltanoLink").GetComponent<TaltanoLinkScript>();
        pause = GetComponent<ADS_FindItemInVideo_PauseManager>();
        // Checking is delayed because the timer's total may still be zero early on, which would
        // give a time left of zero and end the game at once.
        Invoke("CheckForEndOfVideo", secondsAfterStartingVideoToStartCheckingTime);
    }

    void Update()
    {
        if (tapToStartTapped)
        {
            if (doCheckForEndOfVideo)
            {
                if (gameTimer.GetTimeLeft() <= 200.0f)
                {
                    Debug.Log("ENDGAME Stopping game");
                    Debug.Log("ENDGAME TIMELEFT: " + gameTimer.GetTimeLeft());
                    pause.TogglePause();
                    taltanoLink.ToggleOptions(true);
                    mainPanel.SetActive(false);
                    optionsPanelScript.OnSkipButtonPressed();
                    // Cleared so the end sequence runs once; TogglePause flips state, so a second
                    // run would resume play.
                    doCheckForEndOfVideo = false;
                }
            }

        }

    }

    public void ForceQuit()
    {
        Debug.Log("ENDGAME Force quitting");
        pause.TogglePause();
        taltanoLink.ToggleOptions(true);
        mainPanel.SetActive(false);
    }

    public void TapToStartPanelTapped()
    {
        Debug.Log("ENDGAME Tap to start panel tapped");
        tapToStartTapped = true;
    }

    void CheckForEndOfVideo()
    {
        Debug.Log("ENDGAME  Do check for end of video set to true");
        doCheckForEndOfVideo = true;
    }
}
