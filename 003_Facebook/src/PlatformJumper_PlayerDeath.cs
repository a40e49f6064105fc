/*
 * Ends the run when the player falls below the camera view or when the kill flag is set. A fall
 * calls KillPlayer at once. The flag shows an explosion, hides the sprite, stops the camera follow
 * and calls KillPlayer after 0.6 s. KillPlayer removes the player, turns on the camera's
 * AudioListener, plays the game-over clip and opens the options panel through the scene's link
 * script.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlatformJumper_PlayerDeath : MonoBehaviour
{
    public Camera cam;
    TaltanoLinkScript taltanoLinkScript;
    PlatformJumper_PlayerController playerController;

    public bool killedBySomeBastard;
    public bool playerIsUsingPowerup;

    [Header("Audio")]
    public AudioSource audioPlayerOfPlayer;
    public AudioSource audioPlayerForGameOverSound;
    public AudioClip playerDeath;

    [Header("Animation")]
    public Transform explosionPrefab;

    void Start()
    {
        taltanoLinkScript = GameObject.Find("TaltanoLink").GetComponent<TaltanoLinkScript>();
        playerController = GetComponent<PlatformJumper_PlayerController>();


        playerDeath = TaltanoScript.CustomSounds [5];
    }

    public void Update() {

        if (cam.WorldToViewportPoint(transform.position).y < 0) {
            KillPlayer();
        }

        // While playerIsUsingPowerup is true the flag stays set, so the kill runs on the first
        // frame the power-up ends; clearing the flag below makes it run only once.
        if ( killedBySomeBastard && !playerIsUsingPowerup)
        {
            //show explosion
            Instantiate(explosionPrefab, transform.position, Quaternion.identity);

            Invoke("DisableDamageScreen", 0.1f);
            Invoke("KillPlayer", 0.6f);

            killedBySomeBastard = false;

            //stop camera movement
            cam.GetComponent<PlatformJumper_FollowTarget>().enabled = false;

            GetComponent<SpriteRenderer>().enabled = false;
        }
    }

    void DisableDamageScreen()
    {
        Debug.Log("Disabling the damage screen");
       
    }

    public void KillPlayer() {
        // Destroy takes effect at the end of the frame, so the rest of this method still runs.
        Destroy(gameObject);
        cam.GetComponent<PlatformJumper_FollowTarget>().enabled = false;
        cam.GetComponent<AudioListener>().enabled = true;
        audioPlayerForGameOverSound.PlayOneShot(playerDeath);
        taltanoLinkScript.ToggleOptions(true);
    }

    void PlayerFallDown()
    {
        playerController.disableAllForces = true;
        GetComponent<PolygonCollider2D>().enabled = false;
        GetComponent<Rigidbody2D>().velocity = new Vector2(0, GetComponent<Rigidbody2D>().velocity.y);
        GetComponent<Rigidbody2D>().gravityScale = 2f;
        GetComponent<SpriteRenderer>().flipY = true;

        killedBySomeBastard = false;
    }
}
