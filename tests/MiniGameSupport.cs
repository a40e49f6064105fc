using System;
using UnityEngine;
using UnityEngine.UI;

// Opens a mini-game challenge of the sample picture-map game the way game_storyboard leaves it (game loaded,
// overallinterface.challenge set) and builds the mini-game host object its scene holds.
public static class MiniGameSupport
{
	public const int Boxing = 15, Whackem = 16, Slap = 17, Avoid = 18, Collect = 19, Invaders = 20, Jumper = 21, FindIt = 22, Flap = 23;

	public static TaltanoLinkScript Link;

	// build runs while the scene is built (Awake waits for all its objects), after the TaltanoLink host is made.
	public static void Open(int challengenr, string scene, Action build, string type = "")
	{
		GameObject rootattach = new GameObject("rootattach");
		Host.RegisterPrefab("Scene_Parts/rootattach", rootattach);
		TaltanoScript.Difficulty = TaltanoScript.DifficultyLevel.Easy;
		ChallengeSupport.Open(challengenr, scene, () =>
		{
			overallinterface.LoadRealGameDetails();
			overallinterface.FillInChallengeNodeFromChallengeNr(challengenr);
			Link = MakeLink(type);
			build();
		});
	}

	// TaltanoLink with its options panel (OptionsPanelScript), start screen and loading screen.
	public static TaltanoLinkScript MakeLink(string type)
	{
		GameObject go = new GameObject("TaltanoLink");
		TaltanoLinkScript link = go.AddComponent<TaltanoLinkScript>();
		link.type = type;
		GameObject panel = ChallengeSupport.Child(go, "OptionsChoicePanel");
		panel.AddComponent<RectTransform>();
		panel.AddComponent<Image>();
		OptionsPanelScript options = panel.AddComponent<OptionsPanelScript>();
		options.OutsidePanel = ChallengeSupport.Child(go, "Outside").AddComponent<RectTransform>();
		options.animation = ChallengeSupport.Child(panel, "animation");
		options.fixedImage = ChallengeSupport.Child(panel, "fixedImage");
		options.fixedImage.AddComponent<Image>();
		options.ScoreText = ChallengeSupport.Child(panel, "ScoreText").AddComponent<Text>();
		options.BackgroundTextureNumber = -1;
		panel.SetActive(false);
		link.OptionsChoicePanel = panel;
		link.StartScreen = ChallengeSupport.Child(go, "StartScreen");
		link.StartScreen.SetActive(false);
		link.LoadingScreen = ChallengeSupport.Child(go, "LoadingScreen");
		ChallengeSupport.Child(link.LoadingScreen, "Text").AddComponent<Text>();
		return link;
	}

	public static T Add<T>(string path) where T : Component
	{
		return ChallengeSupport.Add<T>(null, path);
	}

	public static GameObject Inactive(string path)
	{
		GameObject go = ChallengeSupport.Child(null, path);
		go.SetActive(false);
		return go;
	}

	public static void WaitLoaded()
	{
		Xunit.Assert.True(Host.RunUntil(() => Link != null && !Link.IsLoading() && Link.StartScreen.activeSelf, 10), "the mini-game loads");
	}
}
