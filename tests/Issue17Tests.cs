using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Issue 17: jobs that a mend in the scripts lets through and that no earlier test covered.
public class Issue17Tests : AppTest
{
	// Back from "time over" of the default game timer (TimerType 0) lands on the game's intro.
	[Fact]
	public void BackFromTimeOverOfTheGameTimerLandsOnTheIntro()
	{
		overallinterface over = GameSupport.Play(GameSupport.PictureGame);
		over.gameObject.AddComponent<ServerConnector>();
		Assert.Equal(0, overallinterface.TimerType);
		overallinterface.LoadLevel("startscreen");
		Host.Frame();
		over.OpenNextScene("game_intro");
		Host.Frame();
		over.OpenNextScene("game_challengemap");
		Host.Frame();
		overallinterface.LoadLevel("timer_over"); // as timer_display does when the time is up
		Host.Frame();

		new GameObject("back").AddComponent<button_backto_fromtimergameover>().ButtonPressed();
		Host.RunFor(1);
		Assert.Equal("game_intro", SceneManager.GetActiveScene().name);
	}
}
