/*
 * Start-screen button handlers: jumpToScene opens scenetojump unless it is already loaded and logs
 * an event for "register"; the others log out or go back one scene.
 */
using UnityEngine;

public class StartScreenMethods : MonoBehaviour
{

	public string scenetojump;

	public StartScreenMethods()
	{

	}

	void Start()
	{

	}


	public void jumpToScene()
	{
		if (scenetojump == "register")
		{
			GlobalAnalytics.LogEvent("RegisterButtonClicked");
		}

		if (scenetojump != overallinterface.loadedLevelname())
		{
			overallinterface.instance.OpenNextScene(scenetojump);
		}
	}


	public void Logout()
	{
		gamelistwebview.Loggingout(true);
	}

	public void OnBackButtonPressed()
	{
		overallinterface.instance.OpenLastScene();
	}

}
