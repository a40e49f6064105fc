/*
 * At start, sets this UI Image's sprite to CustomTextures[1] from the TaltanoLinkScript on the
 * object named "TaltanoLink".
 */
using UnityEngine;
using UnityEngine.UI;

public class collect_loadEnemyImage : MonoBehaviour
{
    private TaltanoLinkScript taltanoLink;
	// Use this for initialization
	void Start ()
	{
	    taltanoLink = GameObject.Find("TaltanoLink").GetComponent<TaltanoLinkScript>();

	    GetComponent<Image>().sprite = avoid_TextureToSprite.ConvertTextureToSprite(taltanoLink.CustomTextures[1]);

	}
}
