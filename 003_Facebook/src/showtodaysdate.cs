using UnityEngine;
using System;

public class showtodaysdate : MonoBehaviour {
	tk2dTextMesh tm;
	void Awake () 
	{
		tm=gameObject.GetComponent<tk2dTextMesh>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		settext.ForceText(tm,System.DateTime.Now.ToLongDateString());

	}
}
