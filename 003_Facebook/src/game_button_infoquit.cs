/*
 * Closes the info overlay: re-enables the Canvas, disables InfoCamera, shows the multiple-choice
 * answer texts again and clears "infooverlay".
 */
using UnityEngine;

public class game_button_infoquit : buttonswap
{
    void Update () 
	{
		_Update();
		// On Android the back key clears only the "infooverlay" key; unlike a press, it leaves the
		// Canvas, the camera and the answer texts as they are.
		if (Application.platform==RuntimePlatform.Android)
		{
			if (Input.GetKeyUp(KeyCode.Escape)) 
			{
				bufferme.DeleteKey("infooverlay");
			}
		}
	}
	
	public override void ButtonPressed () 
	{
		if(GameObject.Find("Canvas"))
		{
			GameObject.Find("Canvas").GetComponent<Canvas>().enabled=true;
		}
		if(GameObject.Find("InfoCamera"))
		{
			GameObject.Find("InfoCamera").GetComponent<Camera>().enabled = false;
		}

		GameObject game_multiplechoice_Test = GameObject.Find("game_multiplechoice");
		if(game_multiplechoice_Test!=null)
		{
			game_multiplechoice scr_test = null;
			scr_test = game_multiplechoice_Test.GetComponent<game_multiplechoice>();
			if(scr_test!=null)
			{
				// Answer texts are re-shown only when a game_multiplechoice object with that
				// component exists in the scene.
				foreach(TextMesh tm in scr_test.answers)
				{
					tm.gameObject.SetActive(true);
				}
			}
		}

		base.ButtonPressed();

		bufferme.DeleteKey("infooverlay");
	}
}
