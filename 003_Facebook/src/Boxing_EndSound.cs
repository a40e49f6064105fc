/*
 * Plays boxingGameEndAudioClip once through this object's AudioSource; the clip is set by
 * Boxing_CreateContentWithImagesAndSound.
 */
using UnityEngine;

public class Boxing_EndSound : MonoBehaviour {
	
	private AudioSource audioSource;
	public AudioClip boxingGameEndAudioClip;
	
	
	// Use this for initialization
	void Start () {
		audioSource = GetComponent<AudioSource> ();
	}
	
	public void PlayEndingSound()
	{
		audioSource.PlayOneShot (boxingGameEndAudioClip);
	}
}
