/*
 * Runs the round countdown once the shared state first reaches Playing, pausing while the state is
 * Pause and resuming when it returns to Playing. At zero it switches the state to End. It also
 * fires a one-time warning animation trigger and scales and recolors a timer bar by the fraction
 * of time remaining.
 */
using UnityEngine;
using UnityEngine.UI;

public class whackem_GameTimer : MonoBehaviour
{
    public Text timerText;
    public whackem_Spawner objectSpawner;
    public Animator timeLeftAnimation;
    public Animator timeFlashAnimation;
    public RectTransform timerLine;

    public Color orangeTimerColor;
    public Color redTimerColor;

    [Space()]
    private whackem_GameState gameState;
    private bool timerIsPauzed = false;

    private bool gameStarted;

    [Space()]
    public float timeToPlay = 1f;
    public float timeLeftToShowWarning = 5f;
    private bool timeLeftMessageIsShown;

    private float totalTimeToPlay;
    [Space()]
    public int timeToShowOrangeTimerLineInPercentage = 20;
    public int timeToShowRedTimerLineInPercentage = 10;

    // Use this for initialization
    void Start ()
    {
        gameState = whackem_GameState.instance;
        totalTimeToPlay = timeToPlay;
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Start timer when the game state is on playing
        if (gameState.GetCurrentGameState() == whackem_GameState.GameState.Playing)
        {
            // Latched: once set it stays true, so Pause and End do not stop the countdown on their
            // own; only timerIsPauzed does.
            gameStarted = true;
        }

        // Add timer funcitionality
        if (gameState.GetCurrentGameState() == whackem_GameState.GameState.Pause && timerIsPauzed == false)
        {
            PauzeGameTimer();
        }

        if (gameState.GetCurrentGameState() == whackem_GameState.GameState.Playing && timerIsPauzed == true)
        {
            ResumeGameTimer();
        }

        if (gameStarted && timerIsPauzed == false)
        {
            timeToPlay = Mathf.Max(timeToPlay - Time.deltaTime, 0f);

            // Show countdown if time is above 0
            if (timeToPlay > 0)
            {
                // Truncates toward zero, so 4.7 seconds shows 4 and the final fraction of a second
                // shows 0.
                timerText.text = ((int)timeToPlay).ToString();
            }

            // Stop the timer when 0 is reached
            if (timeToPlay <= 0)
            {
                gameState.SetCurrentGameState(whackem_GameState.GameState.End);
            }
        }

        // Not gated by gameStarted: with the defaults of 1 and 5 seconds this fires on the very
        // first frame.
        if(!timeLeftMessageIsShown && timeToPlay <= timeLeftToShowWarning)
        {
            timeFlashAnimation.SetTrigger("DoRedFlashing");
            timeLeftMessageIsShown = true;
        }

        // Skipping zero leaves the bar at its last scale and color once time runs out.
        if (timeToPlay != 0)
        {
            float timePercentage = timeToPlay / totalTimeToPlay;
            timerLine.localScale = new Vector3(timePercentage, timerLine.localScale.y, timerLine.localScale.z);

            // Example with a 60 second round: 11 seconds left gives 0.183, at or below 20% so
            // orange; 5 left gives 0.083, also at or below 10% so red overrides it.
            if (timePercentage <= (timeToShowOrangeTimerLineInPercentage / 100f))
            {
                timerLine.gameObject.GetComponent<Image>().color = orangeTimerColor;


                if (timePercentage <= (timeToShowRedTimerLineInPercentage / 100f))
                {
                     timerLine.gameObject.GetComponent<Image>().color = redTimerColor;
                }
             }
        }
	}

    private void PauzeGameTimer()
    {
        timerIsPauzed = true;
    }

    private void ResumeGameTimer()
    {
        timerIsPauzed = false;
    }
}
