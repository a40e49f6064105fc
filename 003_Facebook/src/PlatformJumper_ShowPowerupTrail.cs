/*
 * Runs the timed powerup state on the player. EnablePowerupTrail makes every enemy harmless,
 * disables every remaining powerup, triggers the camera animation, flags the player and shows a
 * fresh red trail. After timeToShowTrailRenderer seconds, StopPowerupTrail undoes these steps and
 * also clears killedBySomeBastard. Each child of enemies and powerups is expected to hold the
 * matching script on its own first child.
 */
using UnityEngine;

public class PlatformJumper_ShowPowerupTrail : MonoBehaviour {

    public TrailRenderer redTrailRenderer;
    public float timeToShowTrailRenderer = 2f;
    public Transform enemies;
    public Transform powerups;
    public Animator cameraAnimator;
    public UnityEngine.UI.Image powerupTest;
    [Range(0f, 1f)]
    public float enemyTransparacy = 0.5f;

    private PlatformJumper_PlayerDeath playerDeathController;

    // Use this for initialization
    void Start () {
        playerDeathController = GetComponent<PlatformJumper_PlayerDeath>();  
    }
 
    public void EnablePowerupTrail()
    {
        MakeEnemiesDoNoHarm();
        // With the other powerups disabled, their triggers ignore the player, so no second pickup
        // can fire while the trail is active.
        DisablePowerups();
        cameraAnimator.SetTrigger("IsUsingPowerup");
        playerDeathController.playerIsUsingPowerup = true;
        // Clear drops trail points left from an earlier use, so the new trail does not stretch
        // back to an old position.
        redTrailRenderer.Clear();
        redTrailRenderer.enabled = true;
        Invoke("StopPowerupTrail", timeToShowTrailRenderer);
    } 

    private void StopPowerupTrail()
    {
        redTrailRenderer.enabled = false;
        playerDeathController.playerIsUsingPowerup = false;
        playerDeathController.killedBySomeBastard = false;
        MakeEnemiesNormalAgain();
        EnablePowerups();
    }

    private void MakeEnemiesDoNoHarm()
    {
        foreach (Transform platform in enemies)
        {
            platform.GetChild(0).GetComponent<PlatformJumper_InvurnableEffect>().MakeEnemyDoNoDamage();
        }
    }

    private void MakeEnemiesNormalAgain()
    {
        foreach (Transform platform in enemies)
        {
            platform.GetChild(0).GetComponent<PlatformJumper_InvurnableEffect>().MakeEnemyDoDamage();
        }
    }

    private void EnablePowerups()
    {
        foreach (Transform platform in powerups)
        {
            // A platform whose powerup was collected and destroyed has no child, so it is skipped.
            if (platform.GetChildCount() > 0) { 
                platform.GetChild(0).GetComponent<PlatformJumper_Powerup_Effect>().EnablePowerupEffect();
            }
        }
    }

    private void DisablePowerups()
    {
        foreach (Transform platform in powerups)
        {
            if (platform.GetChildCount() > 0)
            {
                platform.GetChild(0).GetComponent<PlatformJumper_Powerup_Effect>().DisablePowerupEffect();
            }
        }
    }
}
