using UnityEngine;

public class fitScreen : MonoBehaviour {
    public fitScreen()
    {

    }
	
	private float height;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		transform.position = transform.position + new Vector3 (0, -0.01f * Time.deltaTime * 60, 0);
	
	}
}
