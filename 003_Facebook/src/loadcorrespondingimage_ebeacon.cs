/*
 * Shows one of three images on this object depending on the beacon distance reported by
 * iBeaconReceiverExample. LoadAllImages first shows a preview, then fills the shared static
 * texture array with filename1, filename2 and filename3 for far, middle and close ranges. Once
 * loading ends, Update checks the distance every 0.25 seconds and swaps the texture when the range
 * changes. At 100 or less it also sets launchfader on the game_target_ebeacon found on "settitle".
 * OnDestroy frees all three textures.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


using System;
using System.IO;

using UnityEngine.UI;


public class loadcorrespondingimage_ebeacon : MonoBehaviour {
	
	public static Texture2D[] texture = new Texture2D[3];
	
	public string filename;
	public string filename0;
	public string filename1;
	public string filename2;
	public string filename3;
	
	private float timer;
	private int index=0;
	private int lastindex=-1;
	
	private Vector3 startscale;
	
	private game_target_ebeacon mainclass;
	
	private float scalevalue = 0.75f;
	
	private bool loadallimage = false;
	
	
	IEnumerator LoadAllImages() {
		mainclass = GameObject.Find("settitle").GetComponent<game_target_ebeacon>();

		string upperpath = Application.persistentDataPath+"/"+overallinterface._CURRENTGAME+"/"+overallinterface.currentgamechallengedir;
		string path = overallinterface.GetRightImageFile(upperpath,filename);
		// The preview source falls through filename, filename0 and filename1 until a file exists.
		if(!File.Exists(path)){
			path = overallinterface.GetRightImageFile(upperpath,filename0);
			if(!File.Exists(path)){
				path = overallinterface.GetRightImageFile(upperpath,filename1);
			}
		}
		if(File.Exists(path)){
			WWW localWWW = null;
			for (int repeat=0; repeat<5; repeat++){
				localWWW = new WWW("file://" + (path.Replace(" ","%20")));
				
				yield return localWWW;
				
				if(string.IsNullOrEmpty(localWWW.error)) break;
			}
			logger.LogText("+ www Txt stack:"+path.Replace(Application.persistentDataPath,string.Empty), 0);
					
			texture[0] = localWWW.textureNonReadable;
			texture[0].name = path.Replace(Application.persistentDataPath,string.Empty);
		}
		
		
		// filename0 (else filename1) is loaded again and replaces the first result, destroying it,
		// so the preview is filename0 whenever that file exists.
		path = overallinterface.GetRightImageFile(upperpath,filename0);
		if(!File.Exists(path)){
			path = overallinterface.GetRightImageFile(upperpath,filename1);
		}
		if(File.Exists(path)){
			WWW localWWW = null;
			for (int repeat=0; repeat<5; repeat++){
				localWWW = new WWW("file://" + (path.Replace(" ","%20")));
				
				yield return localWWW;
				
				if(string.IsNullOrEmpty(localWWW.error)) break;
			}
			logger.LogText("+ www Txt stack:"+path.Replace(Application.persistentDataPath,string.Empty), 0);
					
			if(texture[0]!=null) Destroy(texture[0]);
			texture[0] = localWWW.textureNonReadable;
			texture[0].name = path.Replace(Application.persistentDataPath,string.Empty);
		}
		
		gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", texture[0]);
		// The preview is remembered because texture[0] is overwritten next, and it must be
		// destroyed once another texture is shown.
		Texture2D previewtexture = texture[0];
		
		path = overallinterface.GetRightImageFile(upperpath,filename1);
		if(File.Exists(path)){
			WWW localWWW = null;
			for (int repeat=0; repeat<5; repeat++){
				localWWW = new WWW("file://" + (path.Replace(" ","%20")));
				
				yield return localWWW;
				
				if(string.IsNullOrEmpty(localWWW.error)) break;
			}
			logger.LogText("+ www Txt stack:"+path.Replace(Application.persistentDataPath,string.Empty), 0);
					
			texture[0] = localWWW.textureNonReadable;
			texture[0].wrapMode = TextureWrapMode.Clamp;

			texture[0].name = path.Replace(Application.persistentDataPath,string.Empty);
		}
		
		path = overallinterface.GetRightImageFile(upperpath,filename2);
		if(File.Exists(path)){
			WWW localWWW = null;
			for (int repeat=0; repeat<5; repeat++){
				localWWW = new WWW("file://" + (path.Replace(" ","%20")));
				
				yield return localWWW;
				
				if(string.IsNullOrEmpty(localWWW.error)) break;
			}
			logger.LogText("+ www Txt stack:"+path.Replace(Application.persistentDataPath,string.Empty), 0);
					
			texture[1] = localWWW.textureNonReadable;
			texture[1].wrapMode = TextureWrapMode.Clamp;
			
			texture[1].name = path.Replace(Application.persistentDataPath,string.Empty);
		}
		
		path = overallinterface.GetRightImageFile(upperpath,filename3);
		if(File.Exists(path)){
			WWW localWWW = null;
			for (int repeat=0; repeat<5; repeat++){
				localWWW = new WWW("file://" + (path.Replace(" ","%20")));
				
				yield return localWWW;
				
				if(string.IsNullOrEmpty(localWWW.error)) break;
			}
			logger.LogText("+ www Txt stack:"+path.Replace(Application.persistentDataPath,string.Empty), 0);
					
			texture[2] = localWWW.textureNonReadable;
			texture[2].wrapMode = TextureWrapMode.Clamp;
			
			texture[2].name = path.Replace(Application.persistentDataPath,string.Empty);
		}
			
		// Scale is zero here; Update sets it back to scalevalue on the next frame.
		gameObject.transform.localScale = Vector3.zero;
		
		gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", texture[index]);
		// Destroyed only when it is no longer texture[0]; if filename1 was missing, texture[0]
		// still holds the preview and it is kept.
		if(previewtexture!=null && previewtexture!=texture[0]) Destroy(previewtexture);
		
		timer = Time.time +0.25f;
		
		// Update starts acting 0.05 seconds after the last texture is set.
		yield return new WaitForSeconds(0.05f);
		
		loadallimage = true;
	}
	

	// Use this for initialization
	void Awake () {
		
		// The array is static and outlives earlier instances, so it is cleared before this one
		// loads.
		texture[0] = null;
		texture[1] = null;
		texture[2] = null;
		
		if(overallinterface.EarlReject()) return;
		
		Helper.DebugAwake(this.GetType().ToString(),null);		
		
		overallinterface.LoadRealGameDetails();
		
		StartCoroutine("LoadAllImages");
		// Long first delay; LoadAllImages sets the 0.25 second timer once loading ends.
		timer = Time.time +10.25f;
		
		
		startscale = gameObject.transform.localScale;
		
		
		
		// Example: a 1080x1920 screen has ratio 0.5625 and gives 0.75 - 0.0025*1.56 ≈ 0.746; a
		// 1536x2048 screen (0.75) gives about 0.454.
		scalevalue = (float)Screen.width/(float)Screen.height;// get ratio
        scalevalue = 0.75f - ((scalevalue - 0.56f) * 1.56f); // transpose ratio X:1
        gameObject.transform.localScale = new Vector3(scalevalue, scalevalue, scalevalue);
		Helper.DebugAwake(this.GetType().ToString(),null);
		
	}
	
	void Start(){
	}
	
	// Update is called once per frame
	void Update () {

		// Scale is reset every frame; only frames where the timer fires with a known distance
		// switch it to the Awake scale.
		gameObject.transform.localScale = new Vector3(scalevalue, scalevalue, scalevalue);
			
		if(!loadallimage) return;
		

		if(timer<Time.time){

			timer = Time.time +0.25f;
			
			index = 0;
			// A distance of 1000000 or a negative one leaves the texture as it is.
			if(iBeaconReceiverExample.ReturnBeaconDistance!=1000000f && iBeaconReceiverExample.ReturnBeaconDistance>=0){

				gameObject.transform.localScale = startscale;
				
				if(iBeaconReceiverExample.ReturnBeaconDistance<800f){
					
					gameObject.transform.localScale = startscale;
					
					// Ranges: from 800 up the index stays 0, over 400 it is 0, over 160 it is 1,
					// over 100 it is 2, and 100 or less is 2 with launchfader set.
					if(iBeaconReceiverExample.ReturnBeaconDistance>400f){
						index = 0;
					}else if(iBeaconReceiverExample.ReturnBeaconDistance>160f){
						index = 1;
					}else if(iBeaconReceiverExample.ReturnBeaconDistance>100f){
						index = 2;
					}else{
						index = 2;
						mainclass.launchfader = true;
					}
					
				}
				// The material is touched only when the range index changes.
				if(index != lastindex){
					gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", texture[index]);			
					lastindex = index;
				}
				
				
			}
		}
	}
	void OnDestroy(){
		if(texture[0]!=null){
			logger.LogText("- www Txt stack:"+texture[0].name, 0);
			Destroy(texture[0]);
		}
		if(texture[1]!=null){
			logger.LogText("- www Txt stack:"+texture[1].name, 0);
			Destroy(texture[1]);
		}
		if(texture[2]!=null){
			logger.LogText("- www Txt stack:"+texture[2].name, 0);
			Destroy(texture[2]);
		}
	}
}
