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
		// If the market link cannot be opened, the store's web address for the same bundle id is
		// opened instead.
		try {
			string marketUrl = "market://details?id=" + BrandData.playerSettings.AndroidBundleIdentifier;
			if (!CanOpenUrl (marketUrl))
				throw new System.InvalidOperationException ("No handler for market link");
			Application.OpenURL (marketUrl);
		} catch {
			Application.OpenURL ("https://play.google.com/store/apps/details?id=" + BrandData.playerSettings.AndroidBundleIdentifier);
		}
	}

	public static bool CanOpenUrl (string url)
	{
#if UNITY_ANDROID && !UNITY_EDITOR
		using (AndroidJavaClass player = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"))
		using (AndroidJavaObject activity = player.GetStatic<AndroidJavaObject> ("currentActivity"))
		using (AndroidJavaClass uriClass = new AndroidJavaClass ("android.net.Uri"))
		using (AndroidJavaObject uri = uriClass.CallStatic<AndroidJavaObject> ("parse", url))
		using (AndroidJavaObject intent = new AndroidJavaObject ("android.content.Intent", "android.intent.action.VIEW", uri))
		using (AndroidJavaObject pm = activity.Call<AndroidJavaObject> ("getPackageManager"))
		using (AndroidJavaObject info = intent.Call<AndroidJavaObject> ("resolveActivity", pm)) {
			return info != null;
		}
#else
		return true;
#endif
	}
}
