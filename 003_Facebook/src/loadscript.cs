using System;
using UnityEngine;


public class loadscript : MonoBehaviour {

	void Awake() {
			
		StaticHelper.LogTimer = DateTime.Now;

		Debug.Log ("WELBEREX_UNITY BufferScene - AWAKE timer 0");

		overallinterface.LoadLevel ("splash");

	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
