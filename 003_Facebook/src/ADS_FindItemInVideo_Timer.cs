/*
 * Tracks video progress. Until a positive duration other than 500000 is read, Update keeps polling
 * the player; afterwards it scales the timer line's x by the seek position over that duration.
 */
using UnityEngine;
using UnityEngine.Video;

public class ADS_FindItemInVideo_Timer : MonoBehaviour
{
    public RectTransform timerLine;
    public MediaPlayerCtrl mediaPlayer;

    float totalTime = 500000f;
    float currentTime;

    bool retrievedTotalTime;

    ADS_FindItemInVideo_EndGame endGame;

    void Start()
    {
        totalTime = mediaPlayer.GetDuration();
        endGame = GetComponent<ADS_FindItemInVideo_EndGame>();
    }

    /// <summary>
    /// Total minus the seek position; the end-game check reads this value.
    /// </summary>
    public float GetTimeLeft()
    {
        return totalTime - currentTime;
    }

    void Update()
    {
        if (retrievedTotalTime)
        {
            currentTime = mediaPlayer.GetSeekPosition();
            // Example: position 30000 of 60000 gives an x scale of 0.5.
            timerLine.localScale = new Vector3((currentTime / totalTime), 1, 1);
        }
        else
        {
            Debug.Log("Not retrieved totaltime");
            totalTime = mediaPlayer.GetDuration();
            if(totalTime == 0)
            {
                totalTime = 500000f;
            }
            if(totalTime > 0 && totalTime != 500000f)
            {
                retrievedTotalTime = true;
            }
        }
    }

}
