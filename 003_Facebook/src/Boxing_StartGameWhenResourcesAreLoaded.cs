using UnityEngine;


/**
 * This script waits for when the given resources are fully loaded, the needed gameobjects for gameplay are enabled.
 */
public class Boxing_StartGameWhenResourcesAreLoaded : MonoBehaviour {

	private TaltanoLinkScript taltanoLinkScript;
	private bool gameObjectsAreLoaded = false;
	
	public GameObject[] gameObjectsToEnable = new GameObject[1];

	void Start () {
		taltanoLinkScript = GameObject.Find("TaltanoLink").GetComponent<TaltanoLinkScript>();
	}
	
	void Update () {
		if (!gameObjectsAreLoaded && taltanoLinkScript.GameStarted && !taltanoLinkScript.IsLoading()) {

			Boxing_GameState.Instance.SetCurrentState(Boxing_GameState.State.SettingDifficultyOptions);

			EnableAllGameObjects();

			gameObjectsAreLoaded = true;
		}
	}

	private void EnableAllGameObjects() {
		if (gameObjectsToEnable.Length > 0) {
			foreach (GameObject gameObj in gameObjectsToEnable) {
				gameObj.SetActive(true);
			}
		}
	}
}
