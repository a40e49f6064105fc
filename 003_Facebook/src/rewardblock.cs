using UnityEngine;

public class rewardblock : MonoBehaviour {
	public bool onoff;
	// Use this for initialization
	void Awake () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
