/*
 * Waits until the game state reaches CreateContentWithImagesAndSound. It then copies custom
 * textures into the mole, enemy, bonus and background images, and custom sounds into their tap
 * sounds and the music source. Finally it moves the state to TapToStart and disables itself, so
 * this setup runs once.
 */
using UnityEngine;
using UnityEngine.UI;

public class Whackem_CreateContentWithImagesAndSound : MonoBehaviour {
    whackem_GameState gameState;
    TaltanoLinkScript taltanoLink;

    //Spawnable objects
    [Header("Spawnable objects")]
    public GameObject mole;
    public GameObject enemy;
    public GameObject bonus;

    //Misc
    [Header("Others")]
    public Image background;
    public AudioSource jukebox;
	
    void Awake()
    {
        gameState = whackem_GameState.instance;
        // A scene object named TaltanoLink must exist when Awake runs.
        taltanoLink = GameObject.Find("TaltanoLink").GetComponent<TaltanoLinkScript>();
    }

	// Update is called once per frame
	void Update () {
        // The state singleton may not exist yet during Awake, so it is fetched again each frame
        // until found, and that frame does nothing else.
        if (gameState == null )
            gameState = whackem_GameState.instance;

        else if (gameState.GetCurrentGameState() == whackem_GameState.GameState.CreateContentWithImagesAndSound)
        {
            //Set images
            mole.GetComponent<Image>().sprite = Whackem_TextureToSprite.ConvertTextureToSprite(taltanoLink.CustomTextures[0]);
            // After the mole's texture 0, the enemy, bonus and background take textures 1, 2 and
            // 3.
            enemy.GetComponent<Image>().sprite = Whackem_TextureToSprite.ConvertTextureToSprite(taltanoLink.CustomTextures[1]);
            bonus.GetComponent<Image>().sprite = Whackem_TextureToSprite.ConvertTextureToSprite(taltanoLink.CustomTextures[2]);
            background.sprite = Whackem_TextureToSprite.ConvertTextureToSprite(taltanoLink.CustomTextures[3]);

            //Set sound effect
            mole.GetComponent<Whackem_ObjectTapped>().soundToPlayWhenTapped = TaltanoScript.CustomSounds[0];
            // Sounds 0 to 2 go to the mole, enemy and bonus tap sounds, and sound 3 goes to the
            // music.
            enemy.GetComponent<Whackem_ObjectTapped>().soundToPlayWhenTapped = TaltanoScript.CustomSounds[1];
            bonus.GetComponent<Whackem_ObjectTapped>().soundToPlayWhenTapped = TaltanoScript.CustomSounds[2];

            //Set music
            jukebox.clip = TaltanoScript.CustomSounds[3];

            //Start the game. 
            gameState.SetCurrentGameState(whackem_GameState.GameState.TapToStart);
            this.enabled = false;
        }
	}
}
