using UnityEngine;

public class applyrendertexture : MonoBehaviour {
	public RenderTexture rt;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

}
