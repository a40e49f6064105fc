// Stands in for the Unity player's scenes of the boot (scene files are not available): makes the objects their scripts look up, in the order their Awake needs.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class BootScenes
{
	/// <summary>The first scene of the build: loadscript, which loads "splash".</summary>
	public const string FirstScene = "BufferScene";

	/// <summary>Called in "splash" right after BrandData.Awake, before the other boot scripts wake (tests change brand settings here).</summary>
	public static Action AfterBrandData;

	/// <summary>Called with each scene name after its objects are made.</summary>
	public static Action<string> SceneMade;

	/// <summary>Sets the scene builder and the prefabs the boot scenes load (call after Host.Reset).</summary>
	public static void Install()
	{
		Host.SceneBuilder = Build;
		GameObject bluescreen = new GameObject("bluescreen", typeof(RectTransform));
		bluescreen.AddComponent<Image>();
		Host.RegisterPrefab("Scene_Parts/common/bluescreen", bluescreen);
	}

	/// <summary>Installs the builder and starts the first scene.</summary>
	public static void Boot()
	{
		Install();
		Host.LoadScene(FirstScene);
	}

	public static void Build(string scene)
	{
		switch (scene)
		{
			case FirstScene:
				new GameObject("loadscript").AddComponent<loadscript>();
				break;
			case "splash":
				BuildSplash();
				break;
			case "startscreen":
				BuildStartScreen();
				break;
			case "GameList":
				BuildGameList();
				break;
			case "empty":
				new GameObject("reloadobject").AddComponent<reloadobject>();
				break;
		}
		if (SceneMade != null) SceneMade(scene);
	}

	static void BuildSplash()
	{
		// As in a loaded scene, Awake runs once all objects exist, in the order the scripts are made here:
		// BrandData first, checkinternet before bufferme (which finds it), splashscreen before overallinterface.
		// The persistent object's children come first (overallinterface.Awake looks them up).
		GameObject over = new GameObject("overallinterface");
		GameObject cam = Child(over, "Main Camera", false);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		GameObject timer = Child(over, "TimerCanvas", true);
		timer.AddComponent<Canvas>();
		Child(timer, "othertimer", true);
		Child(timer, "TimerBG", true);
		over.AddComponent<AudioSource>();
		over.AddComponent<BrandData>();
		if (AfterBrandData != null) over.AddComponent<AfterBrandDataCall>();
		over.AddComponent<checkinternet>();
		over.AddComponent<bufferme>();
		over.AddComponent<localization>();
		over.AddComponent<ServerConnector>();
		over.AddComponent<EventTimerManager>();
		over.AddComponent<gamelists>();

		GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
		canvas.AddComponent<Canvas>();
		Child(canvas, "forcedtext", true).AddComponent<Text>();
		GameObject logon = Child(canvas, "forcedlogonscreen", true);
		GameObject retry = Child(logon, "showretrybutton", true);
		Button button = retry.AddComponent<Button>();
		retry.SetActive(false);

		// splashscreen finds "overallinterface" before overallinterface.Awake renames it.
		splashscreen splash = new GameObject("splashscreen").AddComponent<splashscreen>();
		button.onClick.AddListener(splash.RetryButtonPressed);
		over.AddComponent<overallinterface>();
	}

	static void BuildStartScreen()
	{
		GameObject canvas = new GameObject("CanvasConstandPixelSize", typeof(RectTransform));
		canvas.AddComponent<Canvas>();
		GameObject registerlogin = Child(canvas, "registerlogin", true);
		GameObject panel = Child(registerlogin, "Panel", true);
		Child(panel, "register_button", true).AddComponent<Button>();
		Child(panel, "login_button", true).AddComponent<Button>();
		Child(canvas, "continuelogout", true);
		new GameObject("startscreen").AddComponent<startscreen>();
	}

	static void BuildGameList()
	{
		GameObject main = new GameObject("Main Canvas", typeof(RectTransform));
		main.AddComponent<Canvas>();
		Child(main, "mywindow", true);
		Child(main, "allwhite", true).AddComponent<Image>();
		GameObject holder = new GameObject("GameListScriptHolder");
		holder.AddComponent<GameDetailsManager>();
		holder.AddComponent<gamelistwebview>();
	}

	// Awake runs in the order the scene's scripts were made: this one wakes right after BrandData.
	sealed class AfterBrandDataCall : MonoBehaviour
	{
		void Awake()
		{
			if (AfterBrandData != null) AfterBrandData();
		}
	}

	static GameObject Child(GameObject parent, string name, bool ui)
	{
		GameObject go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}
}
