/*
 * Starts this object's AudioSource once, on the first frame the state is TapToStart or any state
 * declared after it in the enum.
 */
using UnityEngine;

public class Whackem_StartMusicAtTapToStartPanel : MonoBehaviour {

    whackem_GameState gameState;
    AudioSource audioSource;
    bool isPlayingSoundtrack;

    // Use this for initialization
    void Start () {
        gameState = whackem_GameState.instance;
        audioSource = GetComponent<AudioSource>();
    }
	
	// Update is called once per frame
	void Update () {
	    if (!isPlayingSoundtrack && gameState.GetCurrentGameState() >= whackem_GameState.GameState.TapToStart)
        {
            audioSource.Play();
            isPlayingSoundtrack = true;
        }
	}
}
