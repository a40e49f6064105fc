/*
 * When a Player-tagged collider enters this trigger, the destroy timer and the platform animator
 * are enabled together, so the animation plays during the countdown. Pausing sets the animator
 * speed to 0 and pauses the timer, and resuming restores speed 1 and the timer, which keeps the
 * two in step.
 */
using UnityEngine;

public class PlatformJumper_AutoDestroyPlatformWhenPlayerInRange : MonoBehaviour {

    public PlatformJumper_AutoDestoyAfterSeconds autoDestoyAfterSeconds;
    public Animator platformAnimator;
    public Animation platformDestroyAnimation;

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.gameObject.tag == "Player")
        {
            autoDestoyAfterSeconds.enabled = true; //Sets a counter based on the time, which will destroy the gameobject when the asigned amout of time passes
            platformAnimator.enabled = true; //animates the platform as the player has collided with it.
        }
    }

    public void PauseAutoDestroyPlatforms()
    {
        PausePlatformAnimation();
        autoDestoyAfterSeconds.Pause();
    }

    public void ResumeAutoDestroyPlatforms()
    {
        ResumePlatformAnimation();
        autoDestoyAfterSeconds.Resume();
    }

    private void PausePlatformAnimation()
    {
        platformAnimator.speed = 0;
    }

    private void ResumePlatformAnimation()
    {
        platformAnimator.speed = 1;
    }
}
