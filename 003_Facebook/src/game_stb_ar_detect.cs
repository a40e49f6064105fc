/*
 * Counts a shared static timer down each frame, then shows or hides the "Model(Clone)" child per
 * displayme.
 */
using UnityEngine;
using Vuforia;


public class game_stb_ar_detect : MonoBehaviour
{
	public static float timeout = 10;

	public static bool displayme = false;

	void Update()
	{
		if (timeout <= 0)
		{
			GameObject _go = null;

			_go = Helper.FindInChildren(gameObject, "Model(Clone)");

			if (_go != null)
			{
				_go.SetActive(displayme);
			}
		}
		else
		{
			timeout -= Time.deltaTime;
		}
	}
}
