/*
 * Chooses a storyboard image folder and puts a texture from it on this object's renderer once, in
 * Awake. The folder depends on which bufferme key is set: treasure hunt or hint, current
 * challenge, current route, or otherwise the game intro. It then loads filename.png from that
 * folder through texturestack, and again from the TreasureHints folder in treasure modes. If
 * nothing has loaded by then, it tries the fallback name, and last the challenge directory root.
 * The texture that loads is set as the material's _MainTex.
 */
using System;
using UnityEngine;
using System.Xml;

public class loadcorrespondingimage_story : MonoBehaviour {

	/// <summary>
	/// Base image name without extension: ".png" is appended on every load, and "/name.png" or
	/// "/name.jpg" is stripped from resolved treasure paths.
	/// </summary>
	public string filename;
	private Texture2D texture = null;
	/// <summary>
	/// Alternate base name, tried in the TreasureHints folder when it is not empty and in the
	/// backup step when nothing else loaded.
	/// </summary>
	public string fallback = string.Empty;
	/// <summary>
	/// In the challenge branch, selects the challenge's StoryBoardImage.jpg path instead of its
	/// ChallengeCompletedPopup/Challenge folder.
	/// </summary>
	public bool timerbackground = false;

	void Awake () {
		// When EarlReject reports true, nothing is loaded and no texture is set.
		if (overallinterface.EarlReject())
			return;

		if (overallinterface.continue_skip_intro)
			return; 	//we want to have the data already as we are going to skip this bit anyway
		
		Helper.DebugAwake (this.GetType ().ToString (), this.gameObject);


		// Must run before _CURRENTGAME, currentgamechallengedir and challengeroutes are read
		// below.
		overallinterface.LoadRealGameDetails ();

		string directory = string.Empty;

		///treasure hint images
        if (bufferme.HasKey("treasurehint") || bufferme.HasKey("treasure_hunt"))
		{
            // treasure_hunt wins when both treasure keys are set; an empty string from
            // GetRightImageFile is treated as "not found" below.
            if (bufferme.HasKey("treasure_hunt"))
                directory = overallinterface.GetRightImageFile(Application.persistentDataPath + "/" +
                                                               overallinterface._CURRENTGAME + "/" +
                                                               overallinterface.currentgamechallengedir +
                                                               "/TreasureSearchStoryBoard/Page0", filename);
            else
			    directory = overallinterface.GetRightImageFile(Application.persistentDataPath + "/"+overallinterface._CURRENTGAME+"/"+overallinterface.currentgamechallengedir+"/HintStoryBoard/Page0", filename);

			// On a miss, the TreasureHints folder is searched for filename, then for fallback when
			// fallback is not empty.
			if (directory != null && directory == string.Empty)
			{
				directory = overallinterface.GetRightImageFile(Application.persistentDataPath + "/"+overallinterface._CURRENTGAME+"/"+overallinterface.currentgamechallengedir+"/Treasure/TreasureHints", filename);

                if (directory != null && directory == string.Empty && fallback != string.Empty && fallback != null)
					directory = overallinterface.GetRightImageFile(Application.persistentDataPath + "/"+overallinterface._CURRENTGAME+"/"+overallinterface.currentgamechallengedir+"/Treasure/TreasureHints", fallback);
			}



            // Turns the found file path back into a folder relative to persistentDataPath, e.g.
            // ".../G/D/HintStoryBoard/Page0/img.png" becomes "G/D/HintStoryBoard/Page0".
            directory = directory.Replace("/" + filename + ".png", string.Empty);
            directory = directory.Replace("/" + filename + ".jpg", string.Empty);
            directory = directory.Replace((Application.persistentDataPath + "/"), string.Empty);
		}
		///normal challenge image
		else if (bufferme.HasKey("current_challenge_json"))
		{
			//u are doing the challenge, requece file from there rather than above
			int choice = bufferme.GetInt("current_challengenr", 0);
			// count numbers challenges across all routes in document order, so the choice-th one
			// (zero-based) is taken; a choice past the total leaves directory empty.
			int count = 0;
			bool brk = false;
			foreach (XmlNode node in overallinterface.challengeroutes)
			{
				foreach (XmlNode route in node.SelectSingleNode ("Challenges"))
				{

					if (count == choice)
					{
                        // With timerbackground, "R/C/StoryBoardAudio.mp3" becomes
                        // "G/Resources/R/C/StoryBoardImage.jpg".
                        directory = overallinterface.GetChallengeDirectory(route);

                        if (timerbackground)
                        {
							directory = directory.Replace("/StoryBoardAudio.mp3", "/StoryBoardImage.jpg");
							directory = overallinterface._CURRENTGAME + "/Resources/" + directory;
						}
						else
						{
							// Example: "R/C_IntroStoryBoard/StoryBoardAudio.mp3" becomes
							// "G/Resources/R/C/ChallengeCompletedPopup/Challenge".
							directory = directory.Replace("/StoryBoardAudio.mp3", "/ChallengeCompletedPopup");
							directory = directory.Replace("/Page0/StoryBoardImage.jpg", "/ChallengeCompletedPopup");
							directory = overallinterface._CURRENTGAME + "/Resources/" + directory.Replace ("_IntroStoryBoard", string.Empty) + "/" + "Challenge";
						}

						brk = true;
						break;
					}
					count++;
				}
				// brk carries the inner break out of the route loop too, so later routes are not
				// scanned.
				if (brk)
					break;
			}
		}
		else if (bufferme.HasKey("current_route_json"))
		{

			//u are doing the challenge, requece file from there rather than above
			int choice = bufferme.GetInt("current_challengenr", 0);
			int count = 0;
			bool brk = false;
			directory = string.Empty;
			foreach (XmlNode node in overallinterface.challengeroutes)
			{
				foreach (XmlNode route in node.SelectSingleNode ("Challenges"))
				{
					
					if (count == choice)
					{
						directory = overallinterface.GetChallengeDirectory(route);
						// Backslashes are normalized first so the "/"-based file names below
						// match; what remains is the challenge folder.
						directory = directory.Replace("\\","/");
						directory = directory.Replace("/StoryBoardImage.png",string.Empty);
						directory = directory.Replace("/StoryBoardImage.jpg",string.Empty);
						directory = directory.Replace("/StoryBoardAudio.mp3",string.Empty);
						directory = directory.Replace("/Page0/StoryBoardImage.jpg", string.Empty);
						directory = directory.Replace("/StoryBoardAudio.wav", string.Empty);
						directory = directory.Replace("/Page0/StoryBoardImage.png", string.Empty);


						// Example result: "G/Resources/R/C/Challenge", with any "_IntroStoryBoard"
						// suffix removed.
						directory = overallinterface._CURRENTGAME + "/Resources/" + directory.Replace ("_IntroStoryBoard", string.Empty) + "/" + "Challenge";

						brk = true;
						break;
					}
					count++;
				}
				if (brk)
					break;
			}



		}
		else

			directory = overallinterface._CURRENTGAME + "/" + overallinterface.currentgamechallengedir + "/GameIntroStoryBoard/Page0";

		// Kept so the backup step can rebuild the folder after directory is overwritten below.
		string originaldirectory = directory;


		if (directory != string.Empty)
		{

			// An empty directory skips this attempt, and only a non-null texture is applied.
			texture = texturestack.LoadTextureStackFile(Application.persistentDataPath + "/" + directory + "/" + filename + ".png",true);
			if (texture != null)
				gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", texture);

		}


		// Runs whatever the first attempt returned and replaces texture, so a miss here hands
		// control to the backup steps.
		if (bufferme.HasKey("treasurehint") || bufferme.HasKey("treasure_hunt"))
		{
			directory = overallinterface._CURRENTGAME + "/" + overallinterface.currentgamechallengedir + "/Treasure/TreasureHints";
			texture = texturestack.LoadTextureStackFile(Application.persistentDataPath + "/" + directory+"/" + filename + ".png", true);
			if (texture != null)
				gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", texture);
		}
		if (texture == null)//backup plan
        {
			// Swaps filename for fallback inside the saved folder, then loads fallback.png there.
			directory = originaldirectory.Replace(filename, fallback);
			if (directory != string.Empty)
	        {
				texture = texturestack.LoadTextureStackFile(Application.persistentDataPath + "/" + directory + "/" + fallback + ".png",true);
				if (texture != null)
					gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", texture);
			}
		}

        // This path is already absolute, so persistentDataPath is not added again.
        if (texture == null)//last fallback is look @ root of game data
        {
            directory = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/" + overallinterface.currentgamechallengedir;
			texture = texturestack.LoadTextureStackFile(directory + "/" + filename + ".png", true);
			if (texture != null)
				gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", texture);
               
        }


		Helper.DebugAwake (this.GetType ().ToString (), null);
	}
	
	void OnDestroy()
	{
	}
}
