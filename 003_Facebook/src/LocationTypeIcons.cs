/*
 * Loads location-type icon textures by name from the Resources folder "4 Location type icons". The
 * names array lists icon names, each ending in M. LoadIconTexture accepts any name and, like
 * Resources.Load, returns null when no texture matches.
 */
using UnityEngine;

public class LocationTypeIcons : MonoBehaviour {

    private static readonly string basePath = "4 Location type icons/";
    private static readonly string[] names = {
        "BurgersM",
        "barsM",
        "brunchM",
        "churchesM",
        "clubsM",
        "cocktailsM",
        "coffeeM",
        "fryM",
        "greaffitiM",
        "greenM",
        "historyM",
        "hostelsM",
        "hotelM",
        "hotspotM",
        "localM",
        "marktenM",
        "museumM",
        "nice_to_seeM",
        "nightM",
        "photoM",
        "priceM",
        "shopM",
        "skateM",
        "snackM",
        "veggieM",
    };


	// Use this for initialization
	void Start () {

	}

    public static Texture2D LoadIconTexture(string name)
    {
        return Resources.Load<Texture2D>(basePath + name);
    }

}
