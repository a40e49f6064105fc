/*
 * Hides this object on wake whenever the brand data names a game to auto-start.
 */
using UnityEngine;

public class button_startscreen_back : MonoBehaviour
{
	private void Awake()
	{
		if (BrandData.AutoStartGame != string.Empty)
		{
			gameObject.SetActive(false);
		}
	}
}
