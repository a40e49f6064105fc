/*
 * Tracks misses against three hearts. Each ReduceHealth call hides the next heart image and plays
 * its particles, and the third or any later miss sets the game state to End. The static instance
 * is set in Start so other scripts can reach it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Whackem_PlayerHealth : MonoBehaviour {
    
    public Image health_1;
    public Image health_2;
    public Image health_3;

    public ParticleSystem health_1_particleSystem;
    public ParticleSystem health_2_particleSystem;
    public ParticleSystem health_3_particleSystem;
    
    public Animator healthAnimator;

    private int currentNumberOfMisses;
    private whackem_GameState gameState;

    private bool healthWarningIsShown;

    public static Whackem_PlayerHealth instance;
	// Use this for initialization
	void Start () {
        instance = this;
        gameState = whackem_GameState.instance;
	}

    public Whackem_PlayerHealth GetInstance() {
        Debug.Log("Returning " + instance);
        return instance;
    }


    public void ReduceHealth()
    {
        currentNumberOfMisses++;
        // Misses past three match no case, so no heart changes, but the End check below still
        // runs.
        switch (currentNumberOfMisses)
        {
            case 1:
                // Color.clear is fully transparent, so the heart disappears while its Image object
                // remains.
                health_1.GetComponent<Image>().color = Color.clear;
                health_1_particleSystem.Play();
                break;
            case 2:
                health_2.GetComponent<Image>().color = Color.clear;
                health_2_particleSystem.Play();
                break;
            case 3:
                health_3.GetComponent<Image>().color = Color.clear;
                health_3_particleSystem.Play();
                break;
        }
        CheckIfUserHasHealthLeft();
    }

    public void CheckIfUserHasHealthLeft() {
        if (currentNumberOfMisses >= 3)
        {
            //No more lives. END GAME            
            gameState.SetCurrentGameState(whackem_GameState.GameState.End);
        }

        if (!healthWarningIsShown && currentNumberOfMisses == 2) { 
            healthWarningIsShown = true;
        }
    }
}
