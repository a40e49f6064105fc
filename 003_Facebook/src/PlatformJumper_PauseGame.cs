/*
 * Pauses and resumes the player and the timed platforms together, either when called directly or
 * by checking the link script's options panel every frame. PauseGame and ContinueGame set the
 * paused flag, pass the call on to the player controller, then walk the platform container to
 * reach each auto-destroy platform. PanelTriggered records that the panel caused a pause, so
 * closing the panel undoes only that pause and leaves any other pause in place.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlatformJumper_PauseGame : MonoBehaviour
{
    public PlatformJumper_PlayerController playerController;
    public Transform platforms;

    /// <summary>
    /// Starts true, so the game begins paused, and opening the panel before the first ContinueGame
    /// sets no trigger.
    /// </summary>
    public bool paused = true;

    bool PanelTriggered = false;

    TaltanoLinkScript script;

    void Awake()
    {
        script = GameObject.Find("TaltanoLink").GetComponent<TaltanoLinkScript>();
    }

    void Update()
    {
        if (script.IsOptionsPanelShown && !paused)
        {
            PanelTriggered = true;
            PauseGame();
        }
        else if (!script.IsOptionsPanelShown && PanelTriggered && paused)
        {
            PanelTriggered = false;
            ContinueGame();
        }
    }

    public void PauseGame()
    {
        paused = true;
        playerController.Pause();
        PauseAutoDestroyPlatforms();
    }

    public void ContinueGame()
    {

        paused = false;
        playerController.Resume();
        ResumeAutoDestroyPlatforms();
    }

    public void TogglePause()
    {
        // PauseGame and ContinueGame set paused again to this same value, so the flip only decides
        // which of them runs.
        paused = !paused;

        if (paused)
        {
            PauseGame();
        }
        else
        {
            ContinueGame();
        }

    }

    void PauseAutoDestroyPlatforms()
    {
        Debug.Log("Pausing all auto destroy platforms");
        foreach (Transform child in platforms)
        {
            if (child.childCount > 0 && child.GetChild(0).GetComponent<PlatformJumper_AutoDestroyPlatformWhenPlayerInRange>() != null)
            {
                child.GetChild(0).GetComponent<PlatformJumper_AutoDestroyPlatformWhenPlayerInRange>().PauseAutoDestroyPlatforms();
            }
        }
    }

    void ResumeAutoDestroyPlatforms()
    {
        Debug.Log("Resuming all auto destroy platforms");
        foreach (Transform child in platforms)
        {
            if (child.childCount > 0 && child.GetChild(0).GetComponent<PlatformJumper_AutoDestroyPlatformWhenPlayerInRange>() != null)
            {
                child.GetChild(0).GetComponent<PlatformJumper_AutoDestroyPlatformWhenPlayerInRange>().ResumeAutoDestroyPlatforms();
            }
        }
    }
}
