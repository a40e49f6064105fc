/*
 * While the shared game state is TapToStart, Update keeps the tap panel shown; pressing the panel
 * hides it, advances the state to Start and disables this component so Update stops running.
 */
using UnityEngine;
using UnityEngine.UI;

public class Whackem_TapToStart : MonoBehaviour
{
    public GameObject tapToStartPanel;
    private whackem_GameState gameState;
    private bool tapToStartPanelIsActive;

    // Use this for initialization
    void Start ()
    {
        gameState = whackem_GameState.instance;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if(!tapToStartPanelIsActive && gameState.currentGameState == whackem_GameState.GameState.TapToStart)
        {
                tapToStartPanel.SetActive(true);
        }
	}

    public void UserPressedTapToStartPanel()
    {
        tapToStartPanel.SetActive(false);
        gameState.SetCurrentGameState(whackem_GameState.GameState.Start);
        this.enabled = false;
    }
}
