/*
 * Plays a random punch clip at a random pitch through this object's AudioSource.
 */
using UnityEngine;
using System.Collections.Generic;

public class Boxing_PunchingSound : MonoBehaviour {
	
	private AudioSource audioSource;
	public List<AudioClip> punchingSounds = new List<AudioClip>();
	
	void Start () {
		audioSource = GetComponent<AudioSource>();
	}
	
	public void PlayRandomPunchingSound() {
		// Integer Range excludes the maximum, so any list index can be picked.
		int randomIndex = Random.Range(0, punchingSounds.Count);
		audioSource.pitch = Random.Range(0.8f, 1.0f);
		audioSource.PlayOneShot(punchingSounds[randomIndex]);
	}
}
