/*
 * A MonoBehaviour holding an XmlDocument field, with Awake and Update that do nothing.
 */
using System.Xml;
using UnityEngine;

public class xml : MonoBehaviour {
	XmlDocument testdoc;
	// Use this for initialization
	void Awake () 
	{
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
