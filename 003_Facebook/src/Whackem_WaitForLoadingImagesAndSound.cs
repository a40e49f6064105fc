/*
 * Each frame while the shared state is LoadingImagesAndSound, checks the link script found by
 * object name; when it reports not loading and its first custom texture exists, the state advances
 * to SettingDifficultyOptions and this component disables itself.
 */
using UnityEngine;

public class Whackem_WaitForLoadingImagesAndSound : MonoBehaviour
{
    private TaltanoLinkScript taltanoLink;
    private whackem_GameState gameState;

    // Use this for initialization
    void Start ()
    {
        taltanoLink = GameObject.Find("TaltanoLink").GetComponent<TaltanoLinkScript>();
        gameState = whackem_GameState.instance;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if(gameState.GetCurrentGameState() == whackem_GameState.GameState.LoadingImagesAndSound)
        {
            if(!taltanoLink.IsLoading() && taltanoLink.CustomTextures[0] != null)
            {
                gameState.SetCurrentGameState(whackem_GameState.GameState.SettingDifficultyOptions);
                this.enabled = false;

            }
        }
	}
}
