/*
 * Switches an enemy between harmless and harmful through its PlatformJumper_KillPlayer flag.
 * MakeEnemyDoNoDamage turns harm off at once and tints the sprite flashingColor. MakeEnemyDoDamage
 * flashes the sprite between white and the tint, and only after the flashing ends does it restore
 * white and harm.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Makes enemy do no damage to player when player is in invurnable mode.
/// Changes the enemys color as a flash effect right before the player becomes vurnable.
/// </summary>

public class PlatformJumper_InvurnableEffect : MonoBehaviour {

    public Color flashingColor;
    private PlatformJumper_KillPlayer killPlayer;
    private SpriteRenderer spriteRenderer;
    private IEnumerator flashEnemyCoroutine;

    public void Start() {
        killPlayer = GetComponent<PlatformJumper_KillPlayer>();
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void MakeEnemyDoNoDamage() {
        if (flashEnemyCoroutine != null) {
            StopCoroutine(flashEnemyCoroutine);
            flashEnemyCoroutine = null;
        }
        killPlayer.isAbleToKillPlayer = false;
        spriteRenderer.color = flashingColor;
    }

    public void MakeEnemyDoDamage() {
        MakeEnemyFlash();
    }

    private void MakeEnemyNormalAgain() {
        killPlayer.isAbleToKillPlayer = true;
        spriteRenderer.color = Color.white;
    }

    private void MakeEnemyFlash()
    {
        flashEnemyCoroutine = FlashEnemy(0.3f);
        StartCoroutine(flashEnemyCoroutine);
    }

    private IEnumerator FlashEnemy(float timeBetween) {
        // Five cycles of two 0.3-second waits last 3 seconds; WaitForSeconds follows
        // Time.timeScale, so pausing the time scale also stretches the flashing.
        int numberOfFlashes = 5;

        for (int i = 0; i < numberOfFlashes; i++)
        {
            spriteRenderer.color = Color.white;
            yield return new WaitForSeconds(timeBetween);
            spriteRenderer.color = flashingColor;
            yield return new WaitForSeconds(timeBetween);
        }

        MakeEnemyNormalAgain();
    }
}
