/*
 * One-shot sound: CreateSoundObject builds a GameObject that persists across scenes and carries an
 * AudioSource and this component, then returns the source for the caller to play. Update waits
 * until it has seen the sound playing, then destroys the clip and the object.
 */
using UnityEngine;

public class deleteWhenSoundDone : MonoBehaviour {
	private AudioSource audioComponent;
	private bool playedAlreadyOnce;

	void Start() {
		audioComponent = GetComponent<AudioSource>();
	}

	void Update() {
		// The flag stops the object being destroyed before the caller starts playback; a sound
		// that is never played keeps the object alive.
		if(audioComponent.isPlaying) {
			playedAlreadyOnce = true;
		}
		else if(playedAlreadyOnce) {
			Destroy(audioComponent.clip);                       //clean up the old audio clip
			Destroy (gameObject);								
		}
	}

	public static AudioSource CreateSoundObject(AudioClip clip)
	{
		GameObject soundObject = new GameObject();
		AudioSource audioComponent = soundObject.AddComponent<AudioSource>();
		audioComponent.clip = clip;
		soundObject.AddComponent<deleteWhenSoundDone>();
		PIHelper.DontDestroyOnLoad(soundObject);
		soundObject.name="SoundObject_autoDestruct";
		return audioComponent;
	}


}
