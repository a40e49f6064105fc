/*
 * Plays the start-of-game clip once through this object's AudioSource when PlayStartingGameSound
 * is called.
 */
using UnityEngine;

public class Boxing_StartSound : MonoBehaviour {

	public AudioClip startGameAudioclip;

	private AudioSource audioSource;

	public void Start () {
		audioSource = GetComponent<AudioSource>();
	}

	public void PlayStartingGameSound() {
		audioSource.PlayOneShot(startGameAudioclip);
	}

}
