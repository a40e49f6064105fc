/*
 * Suggests city names while the user types into a profile's city field, using a place-autocomplete
 * web service. OnInputBoxValueChanged records the text and restarts a coroutine that waits 0.2
 * seconds, so a request goes out only after typing pauses. AnswerReceived rebuilds the list of
 * suggestion buttons from the reply. Picking a suggestion, by clicking it or by typing it followed
 * by a space, goes through OnQuit, which stores the city, refreshes the profile and hides this
 * panel. autocompleteList and references are kept in step, index for index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using Facebook.MiniJSON;
using LitJson;
using Random = UnityEngine.Random;
using UI = UnityEngine.UI;
using BestHTTP;

public class cityAutocompleteScript : MonoBehaviour {
	public GameObject autocompletePrefab;
	List<GameObject> autocompleteList;
	public Transform scrollcontainer;
	public GameObject grey;
	public GameObject AutoCompleteListContianer;
	public UI.InputField inputfield;
	
	JsonData json;
	List<string> references;
	
	public string lastValue = "";
	/// <summary>
	/// When set, the next value change is ignored once, and the flag clears itself.
	/// </summary>
	public bool DontTrigger = false;
	public string SavedReference = "";
	public string savedvalue = "";
	string myvalue = "";
	int keyRetries = 0;
	
	// Use this for initialization
	void Start () {
		autocompleteList = new List<GameObject>();
		references = new List<string>();
	}
	
	public void OnArrival () {
		((UI.Selectable)inputfield).Select();
		inputfield.ActivateInputField();
	}
	
	// Update is called once per frame
	void Update () {

	}
	
	IEnumerator _OnInputBoxValueChanged()
	{
		yield return new WaitForSeconds(0.2f);
		// Empty text hides the suggestion container and destroys the current buttons instead of
		// sending a request.
		if (myvalue != "" ) {
			lastValue = myvalue;
			keyRetries = 0;
			string link = "https://maps.googleapis.com/maps/api/place/autocomplete/json?key=" + AutocompletScript.apikeys[AutocompletScript.currentapikey] + "&input=" + System.Uri.EscapeDataString(myvalue) + "&types=(cities)";
			HTTPRequest request = checkinternet.get( Helper.HTTP_Logger( link ),  AnswerReceived);			
			request.SetHeader("Content-Type", "application/json; charset=UTF-8");
			request.Send ();
		}
		else {
			AutoCompleteListContianer.SetActive( false );
			int listcount = autocompleteList.Count;
			for(int i=0;i<listcount;i++)
			{
				// Removing from the end keeps the remaining indices valid while the list shrinks.
				Destroy(autocompleteList[listcount-1-i]);
				autocompleteList.RemoveAt(listcount-1-i);
			}
		}
	}
	
	public void OnInputBoxValueChanged(string value)
	{
		if (DontTrigger) {
			DontTrigger=false;
			return;
		}
		
		if (value.Length > 0) {
			// Text such as "Paris " that equals a shown suggestion plus a trailing space selects
			// that suggestion; case is ignored in the comparison.
			if (value[value.Length-1]==' ')
			{
				for (int i=0;i<autocompleteList.Count;i++) {
					if (value.ToLower() == Helper.FindInChildren( autocompleteList[i], "Text" ).GetComponent<UI.Text>().text.ToLower() + " " ) {
						OnAutocompleteChoiceSelected(Helper.FindInChildren( autocompleteList[i], "Text" ).GetComponent<UI.Text>().text);
					}
				}
			}
		}
		
		
		// "<<>>" is replaced by the last text that was sent, so the previous query is repeated.
		if (value=="<<>>") {
			value = lastValue;
		}
		
		// Stopping the coroutine by name before restarting it cancels any pending wait, so only
		// the last change within 0.2 seconds reaches the service.
		StopCoroutine("_OnInputBoxValueChanged");
		myvalue = value;
		StartCoroutine("_OnInputBoxValueChanged");
		
	}
	
	void AnswerReceived (HTTPRequest request, HTTPResponse response)
	{
		if (response == null) {
			Debug.Log("internet connection failed");
		}
		else if (response.IsSuccess) {
			// A reply containing "error_message" moves to the next key in
			// AutocompletScript.apikeys, wrapping back to the first, and resends lastValue; the
			// current suggestion list is left untouched. Once every key was tried for this text,
			// nothing more is sent.
			if( response.DataAsText.Contains( "error_message" ) ) {
				if( keyRetries >= AutocompletScript.apikeys.Length - 1 ) {
					return;
				}
				keyRetries++;
				AutocompletScript.currentapikey += 1;
				if( AutocompletScript.currentapikey >= AutocompletScript.apikeys.Length ) {
					AutocompletScript.currentapikey = 0;
				}

				string link = "https://maps.googleapis.com/maps/api/place/autocomplete/json?key=" + AutocompletScript.apikeys[AutocompletScript.currentapikey] + "&input=" + System.Uri.EscapeDataString(lastValue) + "&types=(cities)";
				HTTPRequest request2 = checkinternet.get( Helper.HTTP_Logger( link ),  AnswerReceived);	
				request2.SetHeader("Content-Type", "application/json; charset=UTF-8");
				request2.Send ();
				return;
			}


			AutoCompleteListContianer.SetActive( true );
			int listcount = autocompleteList.Count;
			for(int i=0;i<listcount;i++)
			{
				Destroy(autocompleteList[listcount-1-i]);
				autocompleteList.RemoveAt(listcount-1-i);
				references.RemoveAt(listcount-1-i);
			}
			
			
			json = JsonMapper.ToObject( response.DataAsText);
			// Each prediction becomes a button labelled with its first term, and its
			// reference is stored at the same index.
			for(int i=0;i<json["predictions"].Count;i++){
				GameObject autocompleteObject = Instantiate(autocompletePrefab);
				autocompleteObject.SetActive (true);
				autocompleteList.Add(autocompleteObject);
				references.Add(json["predictions"][i]["reference"].ToString());
				autocompleteObject.transform.parent=AutoCompleteListContianer.gameObject.transform;
				autocompleteObject.transform.localScale = Vector3.one;
				autocompleteObject.GetComponent<cityselectscript>().CityName = json["predictions"][i]["terms"][0]["value"].ToString();
				Helper.FindInChildren( autocompleteObject, "Text" ).GetComponent<UI.Text>().text = json["predictions"][i]["terms"][0]["value"].ToString();
			}
		}
		else {
			Debug.Log("failed autocomplete request");
		}
	}

	public void OnAutocompleteChoiceSelected(string value){
		OnQuit(value);
	}
	
	public void OnQuit(string value)
	{
		// An empty or null value only closes the panel. Anything else becomes the user's city, and
		// the profile on "ScriptContainer." is filled in again.
		if ( value != null && value != "" ) {
			StaticHelper.CurrentUserDetails.City = value;
			GameObject.Find ("ScriptContainer.").GetComponent<ProfileEditScript> ().PopulateProfile (true);
		}
		
		// Suggestion buttons are found by tag, so any object tagged cityautocompleteelement is
		// destroyed.
		GameObject[] gameObjs = GameObject.FindGameObjectsWithTag("cityautocompleteelement");
		foreach(GameObject gameObj in gameObjs ){
			Destroy(gameObj);
		}
		
		base.gameObject.SetActive(false);
	}
}
