/*
 * Adds three copies of prefab under the LanguageCodeList object when the scene starts.
 */
using UnityEngine;
using GarviLio;
using BestHTTP;
using System.Xml.Serialization;
using Error;


public class Welberex_debug_script : MonoBehaviour {
	public GameObject prefab;


	// Use this for initialization
	void Start () {
		GameObject Temp = Instantiate(prefab);
		// With worldPositionStays set to false, each copy keeps its local layout relative to the
		// new parent.
		Temp.transform.SetParent(GameObject.Find("LanguageCodeList").transform, false);
		Temp = Instantiate(prefab);
		Temp.transform.SetParent(GameObject.Find("LanguageCodeList").transform, false);
		Temp = Instantiate(prefab);
		Temp.transform.SetParent(GameObject.Find("LanguageCodeList").transform, false);

	}
	
	// Update is called once per frame
	void Update () {}
}
