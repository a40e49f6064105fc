/*
 * Finds an image named filename for the challenge-completed popup by walking up a folder tree and
 * shows it as this object's main texture. The first search starts from the challenge directory
 * rewritten to its ChallengeCompletedPopup/Challenge folder; if nothing loads, a second one starts
 * from the folder of the challenge's ChallengeImage. In each folder a filename_full variant is
 * preferred and also adds a stretchtoscreen component. A texture found for an ImageOnSuccess name
 * is also saved as facebookimage.png, and OnDestroy frees the texture.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System;
using System.IO;

public class loadcorrespondingimage_down : MonoBehaviour {
	
	public string filename;
	
	private Texture2D texture;
	
	// Use this for initialization
	void Awake () {
	}
	
	// Use this for initialization
	IEnumerator Start () {
		
		overallinterface.LoadRealGameDetails();
		
		string fname = overallinterface.GetChallengeDirectory(overallinterface.challenge);
		fname = overallinterface.GetChallengeDirectory(overallinterface.challenge);
		// Maps storyboard file paths onto the popup folder:
		// "A_IntroStoryBoard/StoryBoardAudio.mp3" becomes
		// "A_IntroStoryBoard/ChallengeCompletedPopup" and then "A/ChallengeCompletedPopup".
		fname = fname.Replace("/StoryBoardAudio.mp3","/ChallengeCompletedPopup");
		fname = fname.Replace("/Page0/StoryBoardImage.jpg","/ChallengeCompletedPopup");
		fname = fname.Replace("_IntroStoryBoard",string.Empty);
		fname = overallinterface._CURRENTGAME+"/Resources/"+fname+"/Challenge";
		fname = Application.persistentDataPath+"/"+fname;

		// Each pass drops the last path segment, so from .../G/Resources/A/Challenge it checks
		// Challenge, A and Resources, then stops before searching the game folder G itself.
		while(fname!=Application.persistentDataPath+"/"+overallinterface._CURRENTGAME){
			
			string path = fname+"/"+filename+".png";
			string newpath = fname+"/"+filename+"_full.png";
			if(!File.Exists(newpath)){
				newpath = fname+"/"+filename+"_full.jpg";
			}
			if(File.Exists(newpath)) {
				path = newpath;
				this.gameObject.AddComponent<stretchtoscreen>();
			}
			if(!path.EndsWith(".png") && !path.EndsWith(".jpg")){
				path+=".png";
			}
			if(!File.Exists(path)){
				path = path.Replace(".png",".jpg");
			}
			if(!File.Exists(path)){
				path = path.Replace(".jpg",".png");
			}
			if(File.Exists(path)){
				WWW localWWW = null;
				// Up to five load attempts; the loop stops at the first one without an error,
				// otherwise the fifth request is used.
				for (int repeat=0; repeat<5; repeat++){
					localWWW = new WWW("file://" + (path.Replace(" ","%20")));
					
					yield return localWWW;
					
					if(string.IsNullOrEmpty(localWWW.error)) break;
				}
				logger.LogText("+ www Txt stack:"+path.Replace(Application.persistentDataPath,string.Empty), 0);
						
				texture = localWWW.texture;
				texture.name = path.Replace(Application.persistentDataPath,string.Empty);
				texture.wrapMode = TextureWrapMode.Clamp;
				
				if(gameObject.GetComponent<Renderer>()) {
					gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", texture);
				}
				
			}
			
			// For most names the first folder with an image ends the search; ImageOnSuccess also
			// writes the texture as PNG before stopping, which needs the readable texture this
			// pass loads.
			if(texture && !filename.Contains("ImageOnSuccess")){
				break;
			}
			if(texture && filename.Contains("ImageOnSuccess")){
				string path2 = Application.persistentDataPath+"/facebookimage.png";
				
				File.WriteAllBytes(path2, texture.EncodeToPNG());
			
				break;
			}
				
			fname = fname.Substring(0,fname.LastIndexOf("/"));
		}
		
		
		if(texture == null){
			fname = Application.persistentDataPath+"/"+overallinterface._CURRENTGAME+"/Resources/"+overallinterface.challenge.SelectSingleNode_InnterText("ChallengeImage",string.Empty);
            fname = fname.Replace("\\", "/");
			fname = overallinterface.MakeSureExistingDirectoryMatchesPath(fname);
			fname = fname.Substring(0,fname.LastIndexOf("/"));
			
			while(fname!=Application.persistentDataPath+"/"+overallinterface._CURRENTGAME){
				string path = fname+"/"+filename+".png";
				string newpath = fname+"/"+filename+"_full.png";
				if(!File.Exists(newpath)){
					newpath = fname+"/"+filename+"_full.jpg";
				}
				if(File.Exists(newpath)) {
					path = newpath;
					this.gameObject.AddComponent<stretchtoscreen>();
				}
				if(!path.EndsWith(".png") && !path.EndsWith(".jpg")){
					path+=".png";
				}
				if(!File.Exists(path)){
					path = path.Replace(".png",".jpg");
				}
				if(!File.Exists(path)){
					path = path.Replace(".jpg",".png");
				}
				if(File.Exists(path)){
					WWW localWWW = null;
					for (int repeat=0; repeat<5; repeat++){
						localWWW = new WWW("file://" + (path.Replace(" ","%20")));
						
						yield return localWWW;
						
						if(string.IsNullOrEmpty(localWWW.error)) break;
					}
					logger.LogText("+ www Txt stack:"+path.Replace(Application.persistentDataPath,string.Empty), 0);
							
					// Only ImageOnSuccess needs a readable texture, since EncodeToPNG below reads
					// its pixels; other names take the non-readable one.
					texture = filename.Contains("ImageOnSuccess") ? localWWW.texture : localWWW.textureNonReadable;
					texture.name = path.Replace(Application.persistentDataPath,string.Empty);
                    texture.wrapMode = TextureWrapMode.Clamp;
				
					if(gameObject.GetComponent<Renderer>()) {
						gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", texture);
					}
					
				}
				if(texture && !filename.Contains("ImageOnSuccess")){
					break;
				}
				if(texture && filename.Contains("ImageOnSuccess")){
					string path2 = Application.persistentDataPath+"/facebookimage.png";
					File.WriteAllBytes(path2, texture.EncodeToPNG());
					
					break;
				}
				fname = fname.Substring(0,fname.LastIndexOf("/"));
			}
		}
		
		yield return null;
	}
	
	void OnDestroy(){
		if(texture!=null){
			// Logged with a minus to pair with the plus line written at load.
			logger.LogText("- www Txt stack:"+texture.name, 0);
			Destroy(texture);
		}
	}
}
