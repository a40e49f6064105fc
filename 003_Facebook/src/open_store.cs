using UnityEngine;

public class open_store : MonoBehaviour {

	public void memberOpenStore () {
		openStore();
	}

	public static void openStore () {
		try {
			Application.OpenURL("market://details?id=" + BrandData.playerSettings.AndroidBundleIdentifier);
		}
		catch (System.Exception) {
			Application.OpenURL("https://play.google.com/store/apps/details?id=" + BrandData.playerSettings.AndroidBundleIdentifier);
		}
	}
}
