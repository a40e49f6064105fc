using UnityEngine;

public class open_store : MonoBehaviour {

	public void memberOpenStore () {
		openStore();
	}

	// If the market link cannot be opened, the store's web address for the same bundle id is
	// opened instead.
	public static void openStore () {
		try {
			if (!CanOpenUrl("market://details?id=" + BrandData.playerSettings.AndroidBundleIdentifier))
				throw new System.InvalidOperationException("No handler for market link");
			Application.OpenURL("market://details?id=" + BrandData.playerSettings.AndroidBundleIdentifier);
		}
		catch (System.Exception) {
			Application.OpenURL("https://play.google.com/store/apps/details?id=" + BrandData.playerSettings.AndroidBundleIdentifier);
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
