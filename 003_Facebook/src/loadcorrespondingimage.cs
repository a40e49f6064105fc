/*
 * Loads the image named filename from the current challenge folder, or the fallback from the game
 * root folder, through texturestack and puts it on this object's Renderer main texture and/or UI
 * Image sprite. With useratio the x scale is set from the image aspect, and with
 * reloaduponsurfacelost the load runs again when the app resumes. LoadAndSetTexture offers the
 * same apply step for any object and path.
 */
using UnityEngine;
using System.Collections;


using System.Collections.Generic;
using System;
using System.IO;

using UnityEngine.UI;



public class loadcorrespondingimage : MonoBehaviour {
	
	public string filename;
    public bool useratio = false;
	public bool reloaduponsurfacelost = false;
	public string fallback = string.Empty;


    // Use this for initialization
    IEnumerator Start() {
		
		if(overallinterface.EarlReject()) {
			yield break;
		}
		
		Helper.DebugAwake("START "+this.GetType().ToString()+" "+filename,null);
		overallinterface.LoadRealGameDetails();
		
		string path = overallinterface.GetRightImageFile(Application.persistentDataPath+"/"+overallinterface._CURRENTGAME+"/"+overallinterface.currentgamechallengedir,filename);
		// Extension probing: "photo" becomes "photo.png"; if that is absent, "photo.jpg"; if that
		// is absent too, back to "photo.png", so the loader always receives a path.
		if(!path.EndsWith(".png") && !path.EndsWith(".jpg")){
			path+=".png";
		}
		if(!File.Exists(path)){
			path = path.Replace(".png",".jpg");
		}
		if(!File.Exists(path)){
			path = path.Replace(".jpg",".png");
		}
		
		Texture2D texture = texturestack.LoadTextureStackFile(path, true);
		if(texture!=null){
			if(gameObject.GetComponent<Renderer>()) {
				gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", texture);
			}
			if(gameObject.GetComponent<Image>()) {
				gameObject.GetComponent<Image>().sprite = Sprite.Create(texture,new Rect(0,0,texture.width,texture.height), Vector2.zero);
			}
		}
		// The game root folder is searched only when the first load returned nothing and a
		// fallback name is set.
		if(texture==null && fallback!="") {
			path = Application.persistentDataPath+"/"+overallinterface._CURRENTGAME+"/"+overallinterface.currentgamerootdir+"/"+fallback+".png";
			
			if(!path.EndsWith(".png") && !path.EndsWith(".jpg")){
				path+=".png";
			}
			if(!File.Exists(path)){
				path = path.Replace(".png",".jpg");
			}
			if(!File.Exists(path)){
				path = path.Replace(".jpg",".png");
			}
			
			texture = texturestack.LoadTextureStackFile(path, true);
			if(texture!=null){
				if(gameObject.GetComponent<Renderer>()) {
					gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", texture);
				}
				if(gameObject.GetComponent<Image>()) {
					gameObject.GetComponent<Image>().sprite = Sprite.Create(texture,new Rect(0,0,texture.width,texture.height), Vector2.zero);
				}
			}

			yield return null;
		}
		
		
        if (useratio && texture!=null) {
            // Keeps the height and sets the width from the aspect: a 1024x512 texture with y scale
            // 2 gets x scale 4.
            float ratio = (float)texture.width / (float)texture.height;
            Vector3 tmpScale = gameObject.transform.localScale;
            tmpScale.x = tmpScale.y * ratio;

            gameObject.transform.localScale = tmpScale;
        }
        Helper.DebugAwake("START " + this.GetType().ToString(), null);
	}



    /// <summary>
    /// Returns the loaded texture even when go is null, so callers can load without applying it.
    /// </summary>
    public static Texture2D LoadAndSetTexture(GameObject go, string path, bool textureNonReadable = true) {

        Texture2D texture = null;
		texture = texturestack.LoadTextureStackFile(path, textureNonReadable);

        if (go != null && texture != null) {
            if (go.GetComponent<Renderer>()) {
                go.GetComponent<Renderer>().material.SetTexture("_MainTex", texture);
            }
            if (go.GetComponent<Image>()) {
                go.GetComponent<Image>().sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
            }
        }

        return texture;
    }
	
	void OnApplicationPause(bool pauseStatus) {
		if(!reloaduponsurfacelost) return;
		
		// Resuming (pauseStatus false) restarts the Start coroutine by name.
		if(!pauseStatus){
				StartCoroutine("Start");
		}
	}
	void OnDestroy(){
	}
}
