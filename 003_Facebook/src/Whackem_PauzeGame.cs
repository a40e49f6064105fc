/*
 * Each call flips its own flag and sets Pause or Playing to match, so the first call pauses the
 * game.
 */
using UnityEngine;

public class Whackem_PauzeGame : MonoBehaviour {

    whackem_GameState gameState;

    bool isGamePaused;

	// Use this for initialization
	void Start () {
        gameState = whackem_GameState.instance;
	}
	
	public void TogglePauze () {
        isGamePaused = !isGamePaused;

        if (isGamePaused)
        {
            gameState.SetCurrentGameState(whackem_GameState.GameState.Pause);
        }
        else {
            gameState.SetCurrentGameState(whackem_GameState.GameState.Playing);
        }
    }
}
