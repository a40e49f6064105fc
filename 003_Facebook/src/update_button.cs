/*
 * Re-shows the game-list web view if GameList was the last level loaded, then opens the app's
 * store page for rating.
 */
using UnityEngine;
using MiniJSON;

public class update_button : MonoBehaviour
{
	public void OnGotoRate ()
	{
		//showWebview
		if (overallinterface.lastloadedlevelname == "GameList" && gamelistwebview.webView != null) {
			if (gamelistwebview.webView._tag) {
				gamelistwebview.webView._tag = false;
			} 
			gamelistwebview.webView.Show (false);	
		}
		open_store.openStore ();
	}
}
