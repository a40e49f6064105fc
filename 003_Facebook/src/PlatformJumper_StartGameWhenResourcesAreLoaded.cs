/*
 * Polls each frame until the object named TaltanoLink reports that the game has started and
 * loading has finished. It then plays CustomSounds[6] on this object's AudioSource, activates
 * every listed object and pauses the game through PlatformJumper_PauseGame on this same object.
 */
using UnityEngine;

public class PlatformJumper_StartGameWhenResourcesAreLoaded : MonoBehaviour {

    private TaltanoLinkScript taltanoLinkScript;
    public GameObject[] gameObjectsToEnable = new GameObject[1] ;
    private bool gameObjectsLoaded;

    // Use this for initialization
    void Start () {
        taltanoLinkScript = GameObject.Find("TaltanoLink").GetComponent<TaltanoLinkScript>();
    }
	
	// Update is called once per frame
	void Update () {
	    if(!gameObjectsLoaded && taltanoLinkScript.GameStarted && !taltanoLinkScript.IsLoading()) { 
            GetComponent<AudioSource>().clip = TaltanoScript.CustomSounds[6];
            GetComponent<AudioSource>().Play();
            EnableAllGameObjects();
            // The flag keeps this from repeating on later frames.
            gameObjectsLoaded = true;
        }
    }

    private void EnableAllGameObjects() { 
        foreach(GameObject go in gameObjectsToEnable) {
            go.SetActive(true);
        }
        GetComponent<PlatformJumper_PauseGame>().PauseGame();
    }
}
