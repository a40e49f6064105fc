/*
 * Chooses the throw item's texture from the challenge data, trying PokeThrowItem first and then
 * CatchThrowItem. The texture goes to this object's renderer and to the ballsexample interface
 * sample. If both are empty, it loads a brand file; otherwise the path is resolved under the
 * current game's Resources folder with backslashes turned into slashes.
 */
using UnityEngine;
#pragma warning disable 1591

public class catchsetballgfx : MonoBehaviour {

void Awake()
{
 string fn;
 fn = overallinterface.GetMyInnerTextFromRootNode("PokeThrowItem", overallinterface.challenge);
 if (fn == string.Empty) fn = overallinterface.GetMyInnerTextFromRootNode("CatchThrowItem", overallinterface.challenge);
 if(fn==string.Empty)
 {
	    string ballnumber = overallinterface.GetMyInnerTextFromRootNode("BallNumber", overallinterface.challenge);
 	 // BallNumber is appended as text, so a value of 2 gives catchball02.png.
 	 string filenamecatchball = Application.persistentDataPath+"/brandfiles/catchball0"+ballnumber+".png";
     Texture2D mytex; mytex = texturestack.LoadTextureStackFile(filenamecatchball,true);
     if (gameObject.GetComponent<Renderer>())
     {
      gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", mytex);
     }
     // also assign to interface sample catchball
     GameObject mysample = GameObject.Find("ballsexample");
     StaticHelper.SetTextureOnGameObject(mysample, mytex);
		
 }else
 {
     fn = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/Resources/"+fn.Replace("\\", "/"); 
	 fn = overallinterface.MakeSureExistingDirectoryMatchesPath(fn);
     Texture2D mytex; mytex = texturestack.LoadTextureStackFile(fn,true);
     if (gameObject.GetComponent<Renderer>())
     {
       gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", mytex);
     }	
		
     GameObject mysample = GameObject.Find("ballsexample");
     StaticHelper.SetTextureOnGameObject(mysample, mytex);	
 } 
}
 
}
#pragma warning restore 1591
