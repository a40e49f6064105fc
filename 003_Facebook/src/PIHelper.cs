// Keeps an object alive across scene loads (the overall interface, the web view, saved games, sounds).
using UnityEngine;

public static class PIHelper
{
	public static void DontDestroyOnLoad(GameObject go)
	{
		if (go == null)
		{
			return;
		}
		Object.DontDestroyOnLoad(go);
	}
}
