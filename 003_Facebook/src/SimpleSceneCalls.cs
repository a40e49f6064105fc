/*
 * Button handlers that move between scenes through the overallinterface object, which Awake
 * caches. Awake also publishes this instance through the static inst. Several handlers fetch
 * overall again if it is still null. The two image-sharing handlers take the texture from the
 * first of three named objects found, save it as two JPG files, set the scene to return to and
 * open "facebookpost".
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;

public class SimpleSceneCalls : MonoBehaviour
{
	overallinterface overall;

	public static SimpleSceneCalls inst;

	bool OpenOnlyOnce = false;

	void Awake()
	{
		Helper.DebugAwake(this.GetType().ToString());
		inst = this;
		GetOverall();
		Helper.DebugAwake(this.GetType().ToString());
	}

	/// <summary>
	/// Returns false and leaves overall null when no overall object exists yet.
	/// </summary>
	bool GetOverall()
	{
		GameObject over = overallinterface.GetOver();
		if (over != null)
		{
			overall = over.GetComponent<overallinterface>();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Dispatches on the loaded scene's name to that game's QuitAndLoose; any other scene does
	/// nothing.
	/// </summary>
	public void QuitChallengeButton() //quit button
	{
		if (overallinterface.loadedLevelname() == "game_weightedmultiplechoice")
		{
			WeightedChallengeScript.QuitAndLoose();
		}
		if (overallinterface.loadedLevelname() == "game_Question")
		{
			game_Question.QuitAndLoose();
		}
		if (overallinterface.loadedLevelname() == "game_multiplechoicesound")
		{
			game_multiplechoicesound.QuitAndLoose();
		}
		if (overallinterface.loadedLevelname() == "game_Do")
		{
			game_Do.QuitAndLoose();
		}
		if (overallinterface.loadedLevelname() == "game_challenge_Rating")
		{
			game_challenge_Rating.QuitAndLoose();
		}
		if (overallinterface.loadedLevelname() == "game_normalpuzzlechallenge")
		{
			testimageSplitScript.QuitAndLoose();
		}
	}

	public void GoBackToMapScreen() // og achieved it
	{
		// Without a challenge map the intro is reopened with continue_skip_intro cleared;
		// otherwise the map scenes and the intro are all passed as stop targets to
		// OpenLastScenesUntil.
		if (overallinterface.NoChallengeMap)
		{
			overallinterface.continue_skip_intro = false;
			overall.OpenLastScenesUntil("game_intro");
		}
		else
		{
			overall.OpenLastScenesUntil("game_challengemap", "game_gps_globalmap", "game_intro");
		}
	}

	public void OpenLastScene()
	{
		GotoNextChallengeOrMap();
	}


	public void OnHowToUseBackButton()
	{
		// The profile picture saved during registration is deleted when going back out of the
		// register scene.
		if (overallinterface.lastloadedlevelname == "register")
		{
			string fileLocation = Application.persistentDataPath + "/myprofilepic.jpg";
			File.Delete(fileLocation);
		}

		// A forced brand logout is consumed here and jumps straight to GameList instead of going
		// back one scene.
		if (StaticHelper.BrandLogoutForced)
		{
			StaticHelper.BrandLogoutForced = false;
			SceneManager.LoadScene("GameList");
		}
		else
		{
			if (overall == null)
			{
				overall = overallinterface.instance;
			}

			overall.OpenLastScene();
		}
	}

	public void GotoNextChallengeOrMap()
	{
		if (overall == null)
		{
			overall = overallinterface.GetOver().GetComponent<overallinterface>();
		}
		overallinterface.TreatNextChallenge(overall);
	}

	public void GotoFacebookScene_LoadDefaultImage()
	{
		GotoFacebookScene();
	}
	/// <summary>
	/// Lookup order is ShowImage, then RewardImage, then FacebookImage. If none exists, no image
	/// files are written and the scene still opens.
	/// </summary>
	public void GotoFacebookScene()
	{
		// Get the image at the correct position

		GameObject goImage = GameObject.Find("ShowImage"); // old brands
		if (goImage == null)
		{
			goImage = GameObject.Find("RewardImage"); // new brands
		}
		if (goImage == null)
		{
			goImage = GameObject.Find("FacebookImage"); // fingers crossed if normal
		}

		if (goImage != null)
		{
			Image showimage = goImage.GetComponent<Image>();

			// The cast needs the Image's texture to be a Texture2D, and EncodeToJPG needs that
			// texture to be readable.
			Texture2D tex = (Texture2D)showimage.mainTexture;

			byte[] texbytes = tex.EncodeToJPG();

			File.WriteAllBytes(Application.persistentDataPath + "/facebookimage.jpg", texbytes);

			File.WriteAllBytes(Application.persistentDataPath + "/facebookimage2.jpg", texbytes);

			texbytes = null;
		}

		// Load the correct default text
		if (overallinterface.CheckExternalParameters("_FaceBookPredefined = false"))
		{
			FacebookScript.data.textToPost = "";
		}
		else
		{
			FacebookScript.data.textToPost = game_endofgame.FacebookPostOnChallengeWon;
		}

		if (rewardScript.dataToDisplay.isGameReward)
		{
			FacebookScript.data.SceneToJumpBackTo = "eog_leaderboard";
		}

		overall.OpenNextScene("facebookpost");
	}

	/// <summary>
	/// Same as GotoFacebookScene except that textToPost is left as it was.
	/// </summary>
	public void GotoFacebookDumb()
	{
		// Get the image at the correct position

		GameObject goImage = GameObject.Find("ShowImage"); // old brands
		if (goImage == null)
		{
			goImage = GameObject.Find("RewardImage"); // new brands
		}
		if (goImage == null)
		{
			goImage = GameObject.Find("FacebookImage"); // fingers crossed if normal
		}

		if (goImage != null)
		{
			Image showimage = goImage.GetComponent<Image>();

			Texture2D tex = (Texture2D)showimage.mainTexture;

			byte[] texbytes = tex.EncodeToJPG();

			File.WriteAllBytes(Application.persistentDataPath + "/facebookimage.jpg", texbytes);

			File.WriteAllBytes(Application.persistentDataPath + "/facebookimage2.jpg", texbytes);

			texbytes = null;
		}

		if (rewardScript.dataToDisplay.isGameReward)
		{
			FacebookScript.data.SceneToJumpBackTo = "eog_leaderboard";
		}

		overall.OpenNextScene("facebookpost");
	}

	public void GoToGameRating()
	{
		// Guards against repeated presses for the lifetime of this component; the flag is never
		// reset.
		if (OpenOnlyOnce)
		{
			return;
		}

		OpenOnlyOnce = true;
		overall.OpenScene("eog_leaderboard");
	}

	public void FinnishAllChallenges()
	{
		// Marks every state as finished, then opens the GPS map or the challenge map depending on
		// geomap.
		trip_portal.SetAllStates("finished");

		if (overallinterface.geomap == false)
		{
			overall.OpenNextScene("game_challengemap", "game_challengemap");
		}
		else
		{
			overall.OpenNextScene("game_gps_globalmap", "game_gps_globalmap");
		}
	}

	public void OnInfoButtonPressed()
	{
	}
}
