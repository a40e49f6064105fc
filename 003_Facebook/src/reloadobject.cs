/*
 * Waits one second, shows the game-list web view again, and then loads the GameList scene.
 */
using UnityEngine;
using System.Collections;
using Vuforia;
using UnityEngine.UI;

public class reloadobject : MonoBehaviour {

	// Just wait a bit :)
	IEnumerator Start () {
		yield return new WaitForSeconds (1);
        gamelistwebview.webView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
    
		overallinterface.LoadLevel ("GameList");
	}

}
