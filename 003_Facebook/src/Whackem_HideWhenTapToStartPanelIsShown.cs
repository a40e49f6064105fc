using UnityEngine;

public class Whackem_HideWhenTapToStartPanelIsShown : MonoBehaviour {

    private whackem_GameState gameState;
    public GameObject objectToHide;

    // Use this for initialization
    void Start () {
        gameState = whackem_GameState.instance;
	}

	// Update is called once per frame
	void Update () {
	    if (gameState.currentGameState <= whackem_GameState.GameState.TapToStart)
        {
            objectToHide.SetActive(false);
            return;
        }

        objectToHide.SetActive(true);
	}
}
