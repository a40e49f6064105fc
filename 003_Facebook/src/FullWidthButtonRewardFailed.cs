/*
 * On start, shows a FullWidthButton image from the current game's challenge folder under
 * persistent data on this object's UI Image, if that file exists.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class FullWidthButtonRewardFailed : MonoBehaviour
{
    void Start()
    {
		string tg = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/" + overallinterface.currentgamechallengedir;
		
		tg = overallinterface.GetRightImageFile(tg, "FullWidthButton");

		if (File.Exists(tg))
        {
			Texture2D tex = texturestack.LoadTextureStackFile(tg, true);
			
			Sprite NewSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2());
		    GetComponent<UnityEngine.UI.Image>().sprite = NewSprite; 
			
			// White tint lets the loaded sprite show its own colours instead of any editor colour.
			GetComponent<UnityEngine.UI.Image>().color = Color.white;
		}
    }
	
	void Update() 
	{

    }	

}
