using UnityEngine;

public class open_store : MonoBehaviour {

	public void memberOpenStore () {
		openStore();
	}

	public static void openStore () {
		try {
			if (!update_button.CanOpenUrl("market://details?id=" + BrandData.playerSettings.AndroidBundleIdentifier))
				throw new System.InvalidOperationException("No handler for market link");
			Application.OpenURL("market://details?id=" + BrandData.playerSettings.AndroidBundleIdentifier);
		}
		catch (System.Exception) {
			Application.OpenURL("https://play.google.com/store/apps/details?id=" + BrandData.playerSettings.AndroidBundleIdentifier);
		}
	}
}
