/*
 * At Start, assigns entry 3 of the static TaltanoScript.CustomSounds to this object's
 * AudioSource, without enabling or playing it.
 */
using UnityEngine;

/// <summary>
/// Attached to player, and is used to load the player hit audio into the audio source, and enable.
/// </summary>

public class PlatformJumper_LoadPlayerHitAudio : MonoBehaviour
{
    void Start()
    {
        TaltanoLinkScript taltanoLink = GameObject.Find("TaltanoLink").GetComponent<TaltanoLinkScript>();
        AudioClip clip = TaltanoScript.CustomSounds[3];
        GetComponent<AudioSource>().clip = clip;
    }
}
