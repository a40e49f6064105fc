/*
 * Applies user-supplied media to the boxing scene once the game state reaches
 * CreateContentWithImagesAndSound. It reads textures 0 to 2 from the TaltanoLinkScript on the
 * object named TaltanoLink and clips 0 to 2 from the static TaltanoScript.CustomSounds. These go
 * onto the background, the boost material, the ball, the soundtrack source and the start and end
 * sound components. It then moves the state to TapToStart, so the loading runs once.
 */
using UnityEngine;

public class Boxing_CreateContentWithImagesAndSound : MonoBehaviour {

	private TaltanoLinkScript taltanoLinkScript;
	
	public MeshRenderer background;
	
	public Material boostEffectMaterial;
	
	public GameObject customBallImageGameObject;
	public Material customBallImage;
	
	public Boxing_StartSound startSound;
	
	public Boxing_EndSound endSound;
	
	public AudioSource jukeboxWithoutPitchEffect;

	// Use this for initialization
	void Awake () {
		// Resolved in Awake so the link is ready before any Update; if no object has that name,
		// GetComponent is called on null and throws.
		taltanoLinkScript = GameObject.Find ("TaltanoLink").GetComponent<TaltanoLinkScript>();
	}
	
	// Update is called once per frame
	void Update () {	
		if (Boxing_GameState.Instance.currentState == Boxing_GameState.State.CreateContentWithImagesAndSound) {
			LoadBackgroundImage();
			LoadBoostEffectImage ();
			
			LoadBallImage ();
			
			LoadSoundTrack();

			LoadStartingSound ();
			
			LoadEndingSound ();
			
			// Leaving this state keeps the branch above from reloading media and restarting the
			// soundtrack every frame.
			Boxing_GameState.Instance.SetCurrentState (Boxing_GameState.State.TapToStart);
		}
	}
	
	private void LoadBackgroundImage()
	{
		Texture2D newBackground = taltanoLinkScript.CustomTextures[0];

		// Renderer.material gives this renderer its own material instance, so only this background
		// changes.
		background.material.SetTexture("_MainTex", newBackground);
	}
	
	private void LoadBoostEffectImage()
	{
		Texture2D newBoostEffect = taltanoLinkScript.CustomTextures[1];
		
		// Set on the material asset itself, so every renderer sharing that material shows the new
		// image.
		boostEffectMaterial.mainTexture = newBoostEffect;
	}
	
	private void LoadBallImage()
	{

		Texture2D newBallImage = taltanoLinkScript.CustomTextures[2];
		
		try{
			// A missing ball image leaves the custom ball object in whatever active state it
			// already had.
			if(newBallImage != null)
			{
				customBallImageGameObject.SetActive (true);
				
				customBallImage.SetTexture("_MainTex",  newBallImage);
			}
		}
		catch (System.Exception e){
			Debug.Log (e);
		}
	}
	
	private void LoadSoundTrack()
	{
		AudioClip clip = TaltanoScript.CustomSounds[0];
		jukeboxWithoutPitchEffect.clip = clip;
		
		// Starts the soundtrack as soon as content is loaded, before the player taps to start.
		jukeboxWithoutPitchEffect.Play();
	}
	
	private void LoadStartingSound()
	{
		startSound.startGameAudioclip = TaltanoScript.CustomSounds[1];
	}
	
	private void LoadEndingSound()
	{
		endSound.boxingGameEndAudioClip = TaltanoScript.CustomSounds[2];
	}
}
