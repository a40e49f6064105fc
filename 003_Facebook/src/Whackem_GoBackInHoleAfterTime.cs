using UnityEngine;

public class Whackem_GoBackInHoleAfterTime : MonoBehaviour {

    //Amount of time to be abovegroud before disappearing in  hole. 
    public float durationToBeAboveGround = 0.5f;

    //Amount of time to show the appearing animation
    private float timeLeftToPlayAnimation = 0.3f;

    //Reference to hole script. This hole script is previously set by the script the instantiated this game object.  
    private whackem_hole hole;

    //Reference to Animator component attached to this gameObject;
    private Animator objectAnimator;

    //Reference to script that checks if the gameObject has been tapped. 
    private Whackem_ObjectTapped objectTappedManager;

    //Reference to game state of game
    private whackem_GameState gameState;

    //Boolean that desices when to trigger thome just once. (fix for a bug)
    private bool comeOutOfHoleTriggered;

	// Use this for initialization
	void Start () {
        gameState = whackem_GameState.instance;
        objectAnimator = GetComponent<Animator>();
        objectTappedManager = GetComponent<Whackem_ObjectTapped>();
        ComeOutOfHole();
	}
	
	// Update is called once per frame
	void Update () {
        if (gameState.GetCurrentGameState() != whackem_GameState.GameState.Pause )
        {
            if (comeOutOfHoleTriggered) { 
                timeLeftToPlayAnimation -= Time.deltaTime;
                if (timeLeftToPlayAnimation <= 0)
                {
                    GoBackInHole();
                    timeLeftToPlayAnimation = durationToBeAboveGround;
                    comeOutOfHoleTriggered = false;
                }
            }
        }
	}

    public void ComeOutOfHole()
    {
        objectTappedManager.tappingIsEnabled = true;
        timeLeftToPlayAnimation = durationToBeAboveGround;
        comeOutOfHoleTriggered = true;
    }

    public void GoBackInHole() {
        DoGoDownInHoleAnimation();
        Invoke("DestroyMeNow", 0.3f);
    }

    public void DestroyMeNow() {
        CancelInvoke();
        hole.isBeingUsed = false;
        Destroy(gameObject);
    }

    private void DoGoDownInHoleAnimation()
    {
        objectAnimator.SetTrigger("MoveSpawnableObjectDown");
    }

    public void SetCurrentHole (whackem_hole newHole)
    {
        hole = newHole;
    }

    public whackem_hole GetCurrentHole() {
        return hole;
    }
}
