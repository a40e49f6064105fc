/*
 * Toggles the video between paused and playing and clears tappingEnabled while paused; the tap and
 * not-found handlers check that flag before scoring.
 */
using UnityEngine;

public class ADS_FindItemInVideo_PauseManager : MonoBehaviour {
    public MediaPlayerCtrl mediaPlayer;
    
    bool isPaused;

    public bool tappingEnabled = true;

    public void TogglePause()
    {
        isPaused = !isPaused;

        if (isPaused) 
        {
            mediaPlayer.Pause();
            tappingEnabled = false;
        }
        else
        {
            mediaPlayer.Play();
            tappingEnabled = true;
        }
    }



}
