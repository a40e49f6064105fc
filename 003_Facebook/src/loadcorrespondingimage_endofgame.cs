/*
 * Picks the end-of-game image in the game root folder, trying filenamegold, then fallbacksilver,
 * then fallbackbronze. It shows the image as this object's main texture, and OnDestroy frees it.
 */
using UnityEngine;
using System.Collections;


using System;
using System.IO;



public class loadcorrespondingimage_endofgame : MonoBehaviour {
	
	public string filenamegold;
	public string fallbacksilver;
	public string fallbackbronze;
	
	private Texture2D texture;



	
	IEnumerator LoadEOGImages() {
		

		string path = Application.persistentDataPath+"/"+overallinterface._CURRENTGAME+"/"+overallinterface.currentgamerootdir+"/"+filenamegold+".png";
		
		// A name counts as present when its .png or .jpg exists; bronze is taken without this
		// check.
		if(!File.Exists(path) && !File.Exists(path.Replace(".png",".jpg")))
				path = Application.persistentDataPath+"/"+overallinterface._CURRENTGAME+"/"+overallinterface.currentgamerootdir+"/"+fallbacksilver+".png";

		if(!File.Exists(path) && !File.Exists(path.Replace(".png",".jpg")))
				path = Application.persistentDataPath+"/"+overallinterface._CURRENTGAME+"/"+overallinterface.currentgamerootdir+"/"+fallbackbronze+".png";
		
		
		// Switches to .jpg when the .png is absent; if neither exists, nothing is loaded.
		if(!File.Exists(path)){
			path = path.Replace(".png",".jpg");
		}
		
		if(File.Exists(path)){
			WWW localWWW = null;
			// Up to five attempts, stopping at the first one without an error.
			for (int repeat=0; repeat<5; repeat++){
				localWWW = new WWW("file://" + (path.Replace(" ","%20")));
				
				yield return localWWW;
				
				if(string.IsNullOrEmpty(localWWW.error)) break;
			}
			logger.LogText("+ www Txt stack:"+path.Replace(Application.persistentDataPath,string.Empty), 0);
					
			texture = localWWW.textureNonReadable;
			texture.wrapMode = TextureWrapMode.Clamp;

			texture.name = path.Replace(Application.persistentDataPath,string.Empty);
		
			gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", texture);
			
		}
		
	}
	

	// Use this for initialization
	void Awake () {
		if(overallinterface.EarlReject()) return;
		overallinterface.LoadRealGameDetails();
		StartCoroutine("LoadEOGImages");
	}

	void OnDestroy(){
		if(texture!=null){
			logger.LogText("- www Txt stack:"+texture.name, 0);
			Destroy(texture);
		}
	}
}
