/*
 * Turns taps on search autocomplete rows into searches. Each row's Image sprite picks the action:
 * rerun the saved query, run a search with cleared autocomplete state, or send the row's label as
 * a name-based choice. OnKeyboardOK picks a row and reuses its OnClick.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class autocompletechoiceScript : MonoBehaviour {


	public Sprite refreshimage;
	public Sprite gameicon;
	public Sprite locationicon;
	private float timedeactivated;
	void Start () {

	}

	void Update () {
	
	}

/// <summary>
/// Scans every AutoComplete_line row, inactive ones included, and keeps the first with the game
/// icon and the first with the location icon; the game row wins when both exist, and nothing
/// happens when neither does.
/// </summary>
public void OnKeyboardOK(){
	if(gamelistwebview.IAM){
		return;
	}
	autocompletechoiceScript gamestuffbutton=null;
	autocompletechoiceScript locstuffbutton=null;

	GameObject maincanvas=GameObject.Find("Main Canvas");
	if(maincanvas!=null){
		GameObject choicebuttons=Helper.FindInChildren(maincanvas,"autocompletelist");
		if(choicebuttons!=null){
			foreach(Transform aline in choicebuttons.GetComponentsInChildren<Transform>(true)){
				if(aline.gameObject.name=="AutoComplete_line"){
					if(gamestuffbutton==null && Helper.FindInChildren(aline.gameObject,"Image").GetComponent<Image>().sprite==this.gameicon){
						gamestuffbutton=Helper.FindInChildren(aline.gameObject,"Text").GetComponent<autocompletechoiceScript>();
					}
					if(locstuffbutton==null && Helper.FindInChildren(aline.gameObject,"Image").GetComponent<Image>().sprite==this.locationicon){
						locstuffbutton=Helper.FindInChildren(aline.gameObject,"Text").GetComponent<autocompletechoiceScript>();
					}
				}
			}
		}
	}

	if(gamestuffbutton!=null){
		gamestuffbutton.OnClick();
	}else if (locstuffbutton!=null) {
		locstuffbutton.OnClick();
	}
}

	/// <summary>
	/// Opens a 0.25 s window after each enable in which OnClick ignores taps while
	/// gamelistwebview.IAM is set; enabled at 10.0 s, taps before 10.25 s are dropped.
	/// </summary>
	void OnEnable(){
		timedeactivated=Time.time+0.25f;
	}
	public void OnClick(){
		if(gamelistwebview.IAM && timedeactivated>Time.time){
			return;
		}
		if(this.transform.parent.Find("Image").GetComponent<Image>().sprite==this.refreshimage){
			GameObject.Find("Advanced Search Panel Father").GetComponent<SearchOptionsScript>().TriggerSearch("&"+bufferme.GetString("savedquery"));
			GlobalAnalytics.LogEvent("PreviousSearchButtonClicked");
			
		}else if(this.transform.parent.Find("Image").GetComponent<Image>().sprite==this.gameicon){
			GameObject.Find("Advanced Search Panel Father").GetComponent<AutocompletScript>().SavedReference=string.Empty;
			GameObject.Find("Advanced Search Panel Father").GetComponent<AutocompletScript>().savedvalue=string.Empty;
			GameObject.Find("Advanced Search Panel Father").GetComponent<SearchOptionsScript>().TriggerSearch(string.Empty);
			GlobalAnalytics.LogEvent("LocationSearchButtonClicked");
			
		}else{
			// Any row whose sprite is neither the refresh nor the game icon counts as a name
			// suggestion, and its own Text label is the chosen value.
			GlobalAnalytics.LogEvent("Named-BasedSearchButtonClicked");
			string textbuttonchosen=this.GetComponent<Text>().text;
			GameObject.Find("Advanced Search Panel Father").GetComponent<AutocompletScript>().OnAutocompleteChoiceSelected(textbuttonchosen,false);
		}
		StaticHelper.searchTime = DateTime.Now;
	}
}
