/*
 * Holds the single current game phase that the other components poll each frame; Awake stores the
 * latest instance in a static field, which those components read in their Start methods.
 */
using UnityEngine;

public class whackem_GameState : MonoBehaviour
{
    public GameState currentGameState;


    // Singleton for easy access
    public static whackem_GameState instance;

    public enum GameState { LoadingImagesAndSound, SettingDifficultyOptions, CreateContentWithImagesAndSound, TapToStart, Start, Playing, Pause, End }

    void Awake()
    {
        instance = this;
    }

    public void SetCurrentGameState(GameState newGameState)
    {
        currentGameState = newGameState;
    }

    public GameState GetCurrentGameState()
    {
        return currentGameState;
    }
}
