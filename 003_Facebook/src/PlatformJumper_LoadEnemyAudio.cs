/*
 * On Awake, sets this object's AudioSource clip to entry 2 of TaltanoScript.CustomSounds and
 * enables the source.
 */
using UnityEngine;

/// <summary>
/// Attached to enemy, and is used to load the enemy audio into the audio source, and enable.
/// </summary>

public class PlatformJumper_LoadEnemyAudio : MonoBehaviour {
    private void Awake() {
        var audio = gameObject.GetComponent<AudioSource>();
        audio.clip = TaltanoScript.CustomSounds[2];
        audio.enabled = true;
    }
}
