using UnityEngine;

public class puzzlepiceholderscript : MonoBehaviour {
	//where on puzzle
	public int x;
	public int y;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
