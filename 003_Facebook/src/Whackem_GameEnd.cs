/*
 * Watches for the End state. On the first frame it appears, it pauses the spawner and shows the
 * link options, and gameEnded keeps this to a single run.
 */
using UnityEngine;

public class Whackem_GameEnd : MonoBehaviour {

    private whackem_GameState gameState;
    private TaltanoLinkScript taltanoLink;
    private bool gameEnded;
    public whackem_Spawner spawner;

	// Use this for initialization
	void Start () {
        gameState = whackem_GameState.instance;
        taltanoLink = GameObject.Find("TaltanoLink").GetComponent<TaltanoLinkScript>();
    }
	
	// Update is called once per frame
	void Update () {
        if (!gameEnded && gameState.currentGameState == whackem_GameState.GameState.End) {
            spawner.PauseSpawning();
            taltanoLink.ToggleOptions(true);
            gameEnded = true;
        }
	}
}
