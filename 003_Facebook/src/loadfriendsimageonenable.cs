/*
 * Loads brandfiles/filename from persistentDataPath and sets it on this object whenever the object
 * is enabled; Awake also calls it, so the first activation loads twice.
 */
using UnityEngine;

public class loadfriendsimageonenable : MonoBehaviour {

	public string filename = string.Empty;

	void Awake()
	{
		OnEnable ();
	}

	void OnEnable () {
		
		string directory =  Application.persistentDataPath + "/brandfiles/"+filename;
		
		Texture2D texture = texturestack.LoadTextureStackFile (directory, true);

		StaticHelper.SetTextureOnGameObject (gameObject, texture);

	}
}
