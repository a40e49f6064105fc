/*
 * Shows the game name in the start page title panel, which stays hidden unless
 * ShowTitleOnStartPage is set.
 */
using UnityEngine;
using MiniJSON;
using safestore;
using UnityEngine.UI;

public class starttitle_script : MonoBehaviour {

	public GameObject TitlePanel;
	public Text TitleText;

	// Use this for initialization
	void Start () {
	
		TitlePanel.SetActive(false);
		TitleText.text = overallinterface.GameName;
		if(overallinterface.ShowTitleOnStartPage){
			TitlePanel.SetActive(true);
		}

	}
	
	void Update () {
	}
}
