/*
 * At Start, shows custom texture 1, the slot MainAvoidScript uses for the alien, in this object's
 * UI Image.
 */
using UnityEngine;

public class avoid_loadEnemyImage : MonoBehaviour {

    public avoid_loadEnemyImage()
    {

    }

	private TaltanoLinkScript taltanoLink;

	// Use this for initialization
	void Start () {

		taltanoLink = GameObject.Find ("TaltanoLink").GetComponent<TaltanoLinkScript>();
		
		GetComponent<UnityEngine.UI.Image> ().sprite = avoid_TextureToSprite.ConvertTextureToSprite (taltanoLink.CustomTextures [1]);
	}
}
