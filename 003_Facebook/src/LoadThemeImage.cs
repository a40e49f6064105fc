using UnityEngine;
using UnityEngine.UI;

public class LoadThemeImage : MonoBehaviour {

    public string Filename;

	// Use this for initialization
	void Start () {

        if (string.IsNullOrEmpty(Filename))
            return;

        StaticHelper.LoadThemeImageInObject(Filename,GetComponent<Image>());
	}

    // Update is called once per frame
    void Update () {
	

	}
}
