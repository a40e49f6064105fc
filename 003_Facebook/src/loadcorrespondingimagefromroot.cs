/*
 * Loads filename.png from the top of persistentDataPath onto this object through
 * loadcorrespondingimage.LoadAndSetTexture, unless EarlReject stops it.
 */
using UnityEngine;

public class loadcorrespondingimagefromroot : MonoBehaviour {

	public string filename;
	
	
	void Awake () {

		if (overallinterface.EarlReject())
			return;
		
		Helper.DebugAwake (this.GetType ().ToString (), null);

        string scanner = Application.persistentDataPath + "/" + filename + ".png";

        loadcorrespondingimage.LoadAndSetTexture(gameObject,scanner, true);
		
	

		Helper.DebugAwake (this.GetType ().ToString (), null);
	}
	
	void OnDestroy()
	{
	}
}
