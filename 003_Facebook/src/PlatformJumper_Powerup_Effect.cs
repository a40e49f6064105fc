/*
 * A pickup that, when a Player-tagged object touches it while it is enabled and the player's
 * killedBySomeBastard is false, starts that player's powerup trail, plays the powerup sound on the
 * player, boosts the player upward and destroys itself. Outside code calls DisablePowerupEffect
 * and EnablePowerupEffect to block and restore collection, each firing an animator trigger.
 */
using UnityEngine;

public class PlatformJumper_Powerup_Effect: MonoBehaviour {

	public AudioClip powerupSound;    
    public float upForce = 100f; 
    public bool isPowerupEffectEnabled = true; 
    private GameObject orangeTrailRenderer;
    private GameObject redTrailRenderer;
    private Animator powerupAnimator;

	public void Awake () {
        powerupSound = TaltanoScript.CustomSounds[1];
        powerupAnimator = GetComponent<Animator>();
	}

    public void OnTriggerEnter2D(Collider2D collider){
        // The touching object must also carry PlatformJumper_PlayerDeath, AudioSource, Rigidbody2D
        // and PlatformJumper_ShowPowerupTrail, since all are fetched and used here.
        if (isPowerupEffectEnabled && collider.CompareTag("Player") && !collider.gameObject.GetComponent<PlatformJumper_PlayerDeath>().killedBySomeBastard)
        {
            EnableTrailBehindPlayer(collider.gameObject);
            var playerAudioSource = collider.gameObject.GetComponent<AudioSource>();
            playerAudioSource.PlayOneShot(powerupSound);
            doPowerUpEffect(collider.gameObject.GetComponent<Rigidbody2D>()); 
            Destroy(this.gameObject);
        }
    }

    private void EnableTrailBehindPlayer(GameObject player)
    {
        var trailRendererScript = player.GetComponent<PlatformJumper_ShowPowerupTrail>();
        trailRendererScript.EnablePowerupTrail();
    }

    private void doPowerUpEffect(Rigidbody2D playerRB)
    {
        // Zeroing velocity first gives the same boost whether the player was rising or falling.
        playerRB.velocity = Vector2.zero;      
        playerRB.AddForce(Vector2.up * upForce);
    }

    public void DisablePowerupEffect()
    {
        isPowerupEffectEnabled = false;
        powerupAnimator.SetTrigger("RocketIsDisappearing");
    }

    public void EnablePowerupEffect()
    {
        powerupAnimator.SetTrigger("RocketIsAppearing");
        // Collection comes back 0.2 seconds after the appear animation starts, and Invoke finds
        // the method by its name string.
        Invoke("enablePowerupEffects", 0.2f);
    }

    private void enablePowerupEffects()
    {
        isPowerupEffectEnabled = true;
    }
}
