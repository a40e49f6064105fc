/*
 * Fills the recap's title and introduction from stored strings and, if titleicon_<uid>.png exists,
 * loads it onto the "picture" renderer. OnDestroy frees whichever texture is held.
 */
using UnityEngine;
using System.IO;

public class fillrecap : MonoBehaviour {
	Texture2D mytexture;
	// Use this for initialization
	void Awake () {
		// The 2x2 texture is only a placeholder; LoadImage resizes the replacement to the image's
		// own size.
		mytexture = new Texture2D(2,2);
		GameObject titlepart=Helper.FindInChildren(gameObject,"mytitle");
		TextMesh mytextmesh=titlepart.GetComponent<TextMesh>();
		mytextmesh.text=bufferme.GetString("current_title");
		titlepart=Helper.FindInChildren(gameObject,"myintroduction");
		mytextmesh=titlepart.GetComponent<TextMesh>();
		mytextmesh.text=bufferme.GetString("current_introduction");
		titlepart=Helper.FindInChildren(gameObject,"picture");

		// current_uid defaults to 0, so the file looked for is then titleicon_0.png.
		if(File.Exists(Application.persistentDataPath+"/titleicon_"+bufferme.GetInt("current_uid",0)+".png"))
		{
			byte[] bytearray=File.ReadAllBytes(Application.persistentDataPath+"/titleicon_"+bufferme.GetInt("current_uid",0)+".png");
			Destroy(mytexture);
			mytexture = new Texture2D(2,2);
			// This "+" log entry is paired with the "-" entry in OnDestroy, which uses the texture
			// name set just below.
			logger.LogText("+ www Txt stack:/titleicon_"+bufferme.GetInt("current_uid",0)+".png",0);
			mytexture.LoadImage(bytearray);
			mytexture.name="/titleicon_"+bufferme.GetInt("current_uid",0)+".png";
			bytearray=null;
			titlepart.GetComponent<Renderer>().material.SetTexture("_MainTex", mytexture);;
		}
		
	}

	void OnDestroy()
	{
		if(mytexture!=null)
		{
			logger.LogText("- www Txt stack:"+mytexture.name,0);
			Destroy (mytexture);
		}
	}
}
