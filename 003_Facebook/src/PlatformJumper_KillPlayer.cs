/*
 * When a Player-tagged collider enters this trigger while isAbleToKillPlayer is set, this marks
 * the player's PlatformJumper_PlayerDeath as killed and destroys this enemy object.
 */
using UnityEngine;

/// <summary>
/// Script that kills the player when enemy has been collided with.
/// </summary>

public class PlatformJumper_KillPlayer : MonoBehaviour {

    public bool isAbleToKillPlayer = true;

    public void OnTriggerEnter2D(Collider2D other) {
        if (isAbleToKillPlayer && other.CompareTag("Player")) {
            other.gameObject.GetComponent<PlatformJumper_PlayerDeath>().killedBySomeBastard = true;
            Destroy(gameObject);
        }
    }
}
