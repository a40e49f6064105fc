/*
 * Ends the game as a win on the first physics step at which the object is at or above
 * winningHeight: the camera animation stops, the win clip plays, the score is fixed at 1000 and
 * the link script is told the game has ended.
 */
using UnityEngine;

public class PlatformJumper_PlayerWin : MonoBehaviour {

	public PlatformJumper_PointsUpdater pointsUpdater;
    TaltanoLinkScript taltanoLinkScript;

    public AudioSource audioPlayer;
    public AudioClip playerWin;

    public Animator cameraAnimation;

    public float winningHeight = 100;

    void Start()
    {
        taltanoLinkScript = GameObject.Find("TaltanoLink").GetComponent<TaltanoLinkScript>();
        playerWin = TaltanoScript.CustomSounds[4];
    }

    void FixedUpdate() {
        if (transform.position.y >= winningHeight) {
            PlayerWon();
        }
    }

    void PlayerWon() {
        cameraAnimation.enabled = false;
        audioPlayer.PlayOneShot(playerWin);
        taltanoLinkScript.Score = 1000;
        taltanoLinkScript.OnGameEnd(true, false);
        // Deactivating the object stops FixedUpdate, so the win is reported only once.
        gameObject.SetActive(false);
    }
}
