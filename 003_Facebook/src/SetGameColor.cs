/*
 * At Start, tints this object's Text and Image, whichever are present, with the shared popup text
 * color.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetGameColor : MonoBehaviour {

	void Start () {
		if(GetComponent<Text>() != null){
			GetComponent<Text>().color = overallinterface.PopupTextColor;
		}
		if(GetComponent<Image>() != null){
			GetComponent<Image>().color = overallinterface.PopupTextColor;
		}
	}	
	
	void Update () {
	
	}
}
