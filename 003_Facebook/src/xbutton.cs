/*
 * Closes the advanced search panel: the game-list web view is shown again with a 0.4-second
 * transition, and half a second later the panel is deactivated.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class xbutton : MonoBehaviour
{
	public void ButtonBackFromSearch ()
	{
		StartCoroutine ("QuitFromSearchTimer");
	}

	// quit from the search panel
	IEnumerator QuitFromSearchTimer ()
	{
		gamelistwebview.webviewrequestedunity = false;
		gamelistwebview.webView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);

		yield return new WaitForSeconds (0.5f);

		// Both lookups are null-checked, so a missing father or panel is simply skipped.
		GameObject trs = GameObject.Find("Advanced Search Panel Father");
		if (trs) {
			trs = Helper.FindInChildren (trs, "Advanced Search Panel");
			if (trs) {
				trs.SetActive (false);
			}
		}
	}
}
