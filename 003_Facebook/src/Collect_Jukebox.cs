/*
 * Plays one-shot sound effects through a static instance set in Awake. Until the first clip slot
 * is filled, Update copies two custom sounds from TaltanoScript into the slots. PlaySFX uses the
 * SFX value as the slot index, so the enum order must match the slots.
 */
using UnityEngine;

public class Collect_Jukebox : MonoBehaviour {

	public enum SFX{ friendCollect, enemyHit};

	public static Collect_Jukebox instance;
	public AudioClip[] audioclips = new AudioClip[2];

	private TaltanoLinkScript taltanoLinkScript;
	private bool soundIsLoaded = false;
	private AudioSource audioSource;

	private void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start () {
		audioSource = GetComponent<AudioSource> ();
		taltanoLinkScript = GameObject.Find ("TaltanoLink").GetComponent<TaltanoLinkScript> ();
	}

	// Update is called once per frame
	void Update () {

		if (soundIsLoaded == false && audioclips[0] == null) {
			TryGetTheSound ();
		}
		else {
			soundIsLoaded = true;
		}
	}

    void TryGetTheSound()
    {
        audioclips[0] = TaltanoScript.CustomSounds[1];
        audioclips[1] = TaltanoScript.CustomSounds[2];
    }

public void PlaySFX( SFX sfx ){
		audioSource.PlayOneShot (audioclips[(int)sfx]);
	}
}
