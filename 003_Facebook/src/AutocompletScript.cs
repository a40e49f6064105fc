/*
 * Shows city suggestions under a search field as the user types. OnInputBoxValueChanged restarts a
 * coroutine that waits 0.2 seconds and then asks a place-autocomplete service for cities;
 * AnswerReceived rebuilds the rows from the reply. Rows are made from autocompletePrefab under
 * scrollcontainer and tracked in autocompleteList, while references holds each row's place
 * reference, or a single space for the saved-search and game-name rows. A reply carrying an error
 * message moves the shared key index on and sends the query again. Choosing or closing writes text
 * back with a skip flag set, clears the rows and runs the advanced search panel's search.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using LitJson;

using BestHTTP;

using UnityEngine;
 		using UnityEngine.UI;

using UnityEngine.SceneManagement;




public class AutocompletScript : MonoBehaviour
{

	/// <summary>
	/// Text of the most recent query sent. The key-rotation retry sends it again, AddGameSearch
	/// matches game names against it, and an input of "&lt;&lt;&gt;&gt;" is replaced by it.
	/// </summary>
	public string lastValue = string.Empty;
	/// <summary>
	/// Place reference of the row last picked by OnAutocompleteChoiceSelected or GetFirstValue.
	/// </summary>
	public string SavedReference = string.Empty;
	/// <summary>
	/// Text of the picked row. OnSearchStarted clears it once the field no longer contains it.
	/// </summary>
	public string savedvalue = string.Empty;

	public GameObject autocompletePrefab;
	public Transform scrollcontainer;
	public GameObject grey;

	/// <summary>
	/// Rows currently shown, in the order they were added. Every removal loop walks it from the
	/// end, so RemoveAt never shifts an index the loop has still to visit.
	/// </summary>
	private List<GameObject> autocompleteList;
	public GameObject AutoCompleteListContianer;
	public InputField inputfield;
	private string jsonstring;
	private JsonData json;
	/// <summary>
	/// One entry per row added by AddToAutocomplete, AddGameSearch or the prediction loop: a single
	/// space for the first two, and the place reference for predictions. Notice rows from
	/// AddEmptyText get no entry.
	/// </summary>
	private List<string> references;

    #region misc variables
    /// <summary>
    /// When true, the next value-change event clears it and returns without a query, so text
    /// written by OnAutocompleteChoiceSelected is not searched again.
    /// </summary>
    public bool DontTrigger = false;

	/// <summary>
	/// Field text captured on each change and read by the delayed coroutine after its wait.
	/// </summary>
	private string myvalue = string.Empty;
	private bool isstarted;
    #endregion
    void Awake()
	{
        Helper.DebugAwake(this.GetType().ToString());
            GameObject Canvas = GameObject.Find("Main Canvas");
        // The prefab is found by child name under "Main Canvas", which replaces any value assigned
        // in the inspector.
        autocompletePrefab = Helper.FindInChildren(Canvas, "AutocompleteElement");
        Helper.DebugAwake(this.GetType().ToString());
    }

    // Use this for initialization
    void Start()
	{
        // The lists are created here, so the methods that use them must not run before Start. The
        // dropdown stays hidden until a search starts or results arrive.
        autocompleteList = new List<GameObject>();
		references = new List<string>();
		AutoCompleteListContianer.SetActive(false);
	}

    public void OnStart ()
    {
	}

	/// <summary>
	/// Icon for the saved-search row.
	/// </summary>
	public Sprite refreshimage;

	/// <summary>
	/// Empties the dropdown and leaves only the saved-search row. OnSearchStarted calls it when
	/// saved text exists.
	/// </summary>
	private void FillWithDefaultSearch()
	{
		if (this.autocompleteList != null)
		{
			AutoCompleteListContianer.SetActive(true);

			var completelistCount = this.autocompleteList.Count;
			for (var i = 0; i < completelistCount; i++)
			{
				Destroy(autocompleteList[completelistCount - 1 - i]);
				autocompleteList.RemoveAt(completelistCount - 1 - i);
				if (completelistCount - 1 - i < references.Count) references.RemoveAt(completelistCount - 1 - i);
			}

			AddToAutocomplete();
		}

	}

	/// <summary>
	/// Appends the saved-search row. It shows bufferme "savedtext" with the refresh icon, and its
	/// references entry is a space, so GetFirstValue passes over it.
	/// </summary>
	private void AddToAutocomplete()
	{
		//add last inserted text
		GameObject go = Instantiate(autocompletePrefab);
		go.SetActive(true);
		go.name = "AutoComplete_line";
		this.autocompleteList.Add(go);
		references.Add(" ");
		// SetParent keeps the world transform by default, which can leave a different local scale
		// under a scaled canvas. Resetting the scale to one keeps rows at the prefab's size.
		go.transform.SetParent(scrollcontainer.gameObject.transform);
		go.transform.localScale = Vector3.one;
		var found = Helper.FindInChildren(go, "Text");
		found.GetComponent<Text>().text = bufferme.GetString("savedtext");
		var found2 = Helper.FindInChildren(go, "Image");
		found2.GetComponent<Image>().sprite = refreshimage;
		var found3 = Helper.FindInChildren(go, "fullover");
		var image = found3.GetComponent<Image>();
		image.color = new Color(1.1038961f, 1.0408163f, 1.0159363f);
	}




	/// <summary>
	/// Icon for the game-name row.
	/// </summary>
	public Sprite gameImage;
	public Sprite emptyImage;

	//backuptosearchgames
	private void AddGameSearch()
	{

		if (StaticHelper.AutocompleteListOfGameNames == null)
		{
			return;
		}

		bool executealgorithm = false;
		foreach (var s in StaticHelper.AutocompleteListOfGameNames) {
			if (s.ToLower().Contains(lastValue.ToLower())) {
				executealgorithm = true;
			}
		}
		foreach (var s in StaticHelper.AutocompleteListOfGameNamesSpecialCharacters) {
			if (s.ToLower().Contains(lastValue.ToLower())) {
				executealgorithm = true;
			}
		}
		
		if (executealgorithm == false) {
			return;
		}


		GameObject go = Instantiate(autocompletePrefab);
		go.name = "AutoComplete_line";
		resultCount += 1;
		go.SetActive(true);
		this.autocompleteList.Add(go);
		references.Add(" ");
		go.transform.SetParent(scrollcontainer.gameObject.transform);
		go.transform.localScale = Vector3.one;
		var found = Helper.FindInChildren(go, "Text");
		found.GetComponent<Text>().text = lastValue;
		var found2 = Helper.FindInChildren(go, "Image");
		found2.GetComponent<Image>().sprite = gameImage;
		var found3 = Helper.FindInChildren(go, "fullover");
		var image = found3.GetComponent<Image>();
		image.color = new Color(1.1038961f, 1.0408163f, 1.0159363f);
	}



	// Update is called once per frame
	void Update()
	{
		// GameObject.Find sees only active objects, so the grey backdrop shows exactly while some
		// active dropdown row of any kind exists. The lookup runs every frame.
		var linesOfText = GameObject.Find("AutoComplete_line");
		if (linesOfText == null)
		{
			grey.SetActive(false);
		}
		else
		{
			grey.SetActive(true);
		}
	}

	/// <summary>
	/// Debounce step. OnInputBoxValueChanged stops and restarts this coroutine on every change, so
	/// a request goes out only after 0.2 seconds without typing. Typing "Par" quickly sends a
	/// single query for "Par".
	/// </summary>
	IEnumerator _OnInputBoxValueChanged()
	{
		yield return new WaitForSeconds(0.2f);
		if (myvalue != string.Empty)
		{

			this.lastValue = myvalue;
			keyRetries = 0;
			// The key comes from the shared rotation index, and types=(cities) limits predictions
			// to cities. AnswerReceived handles the reply.
			var requestString = "https://maps.googleapis.com/maps/api/place/autocomplete/json?key=" + apikeys[currentapikey] + "&input=" + Uri.EscapeDataString(myvalue) + "&types=(cities)";
			var request = checkinternet.get(Helper.HTTP_Logger(requestString), AnswerReceived);
			request.SetHeader("Content-Type", "application/json; charset=UTF-8");
			request.Send();

		}
		else
		{
			// Empty field with a saved search: every row except index 0 is destroyed, because both
			// list builders put the saved-search row first. Without a saved search the dropdown is
			// hidden and emptied.
			if (bufferme.HasKey("savedtext"))
			{


				var completelistCount = this.autocompleteList.Count;
				for (var i = 0; i < completelistCount; i++)
				{
					if (completelistCount - 1 - i == 0)
					{

					}
					else
					{
						Destroy(autocompleteList[completelistCount - 1 - i]);
						autocompleteList.RemoveAt(completelistCount - 1 - i);
					}
				}

				//DELETE ALL BUT THE FIRST ONE
			}
			else
			{
				AutoCompleteListContianer.SetActive(false);


				var completelistCount = this.autocompleteList.Count;
				for (var i = 0; i < completelistCount; i++)
				{
					Destroy(autocompleteList[completelistCount - 1 - i]);
					autocompleteList.RemoveAt(completelistCount - 1 - i);
				}



			}

		}
	}

    /// <summary>
    /// Static, so every instance shares the rotation index and it keeps its value across scene
    /// loads for the session. AnswerReceived moves it on and wraps to 0 after the last key.
    /// </summary>
    public static string[] apikeys = { "YOUR_GOOGLE_API_KEY_1", "YOUR_GOOGLE_API_KEY_2" };
	public static int currentapikey = 0;
	private int keyRetries = 0;

    /// <summary>
    /// Handler for the field's value-change event, with checks in this order. The automatic-entry
    /// flag skips everything, including the clearing of the advanced panel's mainquery. Otherwise
    /// mainquery is cleared, and then DontTrigger can still skip the query.
    /// </summary>
    public void OnInputBoxValueChanged(string value)
    {
        if (StaticHelper.searchinputfieldAutomaticEntry)
        {
            StaticHelper.searchinputfieldAutomaticEntry = false;
            return;
        }

        GameObject GameObject3 = GameObject.Find("Advanced Search Panel Father");
        if (GameObject3)
        {

            var component = GameObject3.GetComponent<SearchOptionsScript>();
            if (component)
            {
                component.mainquery = string.Empty;
            }
        }



        if (DontTrigger == true)
        {
            DontTrigger = false;
            return;
        }

        // The string "<<>>" asks for the last query to be repeated.
        if (value=="<<>>")
        {
            value = lastValue;
        }

        // A coroutine stopped by name must have been started by name, so both calls use the string
        // form.
        StopCoroutine("_OnInputBoxValueChanged");
        myvalue = value;
        StartCoroutine("_OnInputBoxValueChanged");
    }

    /// <summary>
    /// errorcode stays -1 when rows were built. It becomes 0 when the reply added nothing besides
    /// the saved-search row, and 1 when there was no response or an unsuccessful status.
    /// AddEmptyText uses 0 and 1 to pick the notice text.
    /// </summary>
    private void AnswerReceived(HTTPRequest request, HTTPResponse response)
	{
		int errorcode = -1;
		if (response != null)
		{
			if (response.IsSuccess)
			{

				if (response.DataAsText.Contains("error_message"))
				{
					// A reply containing "error_message" is treated as a key problem. The index
					// moves to the next key (with two keys it wraps from 1 back to 0) and
					// lastValue is sent again with this same callback. The current rows stay until
					// a usable reply arrives. Once every key has been tried for this query, the
					// unreachable notice is shown instead.
					if (keyRetries >= apikeys.Length - 1)
					{
						AddEmptyText(1);
						return;
					}
					keyRetries++;
					currentapikey++;
					if (currentapikey >= apikeys.Length)
					{
						currentapikey = 0;
					}

					var requestString = "https://maps.googleapis.com/maps/api/place/autocomplete/json?key=" + apikeys[currentapikey] + "&input=" + Uri.EscapeDataString(lastValue) + "&types=(cities)";
					var request2 = checkinternet.get(Helper.HTTP_Logger(requestString), AnswerReceived);
					request2.SetHeader("Content-Type", "application/json; charset=UTF-8");
					request2.Send();
					return;
				}

				AutoCompleteListContianer.SetActive(true);

				var completelistCount = this.autocompleteList.Count;
				for (var i = 0; i < completelistCount; i++)
				{
					Destroy(autocompleteList[completelistCount - 1 - i]);
					autocompleteList.RemoveAt(completelistCount - 1 - i);
				}

				references = new List<string>();
				resultCount = 0;

				int skipallresults = 0;
				// skipallresults records how many counted rows are neither predictions nor game
				// rows, so the empty check below can tell whether anything else was added.
				if (bufferme.HasKey("savedtext") && !string.IsNullOrEmpty(bufferme.GetString("savedtext")))
				{
					AddToAutocomplete();
					resultCount++;
					skipallresults = 1;
				}

				if (lastValue != string.Empty)
				{
					// The game row is added before the predictions, so it also counts toward the
					// six-row limit.
					AddGameSearch();
				}

				//fill with last elements - and check no duplicates...

				jsonstring = response.DataAsText;
				json = JsonMapper.ToObject(response.DataAsText);
				// Each description is compared with the text of every row already shown and
				// skipped on a match, for example when it equals the saved search. resultCount
				// rises for every prediction, whether shown or skipped.
				for (int i = 0; i < json["predictions"].Count; i++)
				{
					var desc = json["predictions"][i]["description"].ToString();
					resultCount++;

					bool aretherevalidsuggestions = true;

					foreach (var itso in autocompleteList)
					{
						var foundOther = Helper.FindInChildren(itso, "Text").GetComponent<Text>();
						if (foundOther.text == desc)
						{
							aretherevalidsuggestions = false;
							break;
						}
					}

					if (aretherevalidsuggestions)
					{
						GameObject go = Instantiate(autocompletePrefab);
						go.name = "AutoComplete_line";
						go.SetActive(true);
						this.autocompleteList.Add(go);
						references.Add(json["predictions"][i]["reference"].ToString());
						go.transform.SetParent(scrollcontainer.gameObject.transform);
						go.transform.localScale = Vector3.one;
						var found = Helper.FindInChildren(go, "Text");
						found.GetComponent<Text>().text = desc;

						var found3 = Helper.FindInChildren(go, "fullover");
						var image = found3.GetComponent<Image>();
						image.color = new Color(1.1038961f, 1.0408163f, 1.0159363f);

					}

					// The limit counts all rows, so with both the saved-search row and the game
					// row present at most four predictions are added.
					if (autocompleteList.Count >= 6)
					{
						break;
					}
				}



				// Example: saved text present, no game match and zero predictions give resultCount
				// 1, equal to skipallresults 1, so the no-match notice is added. A single
				// prediction makes resultCount 2, and no notice appears.
				if (resultCount == skipallresults)
				{
					errorcode = 0;
				}
			}
			else
			{
				errorcode = 1;
			}
		}
		else
		{
			errorcode = 1;
		}

		if (errorcode != -1) {
			AddEmptyText(errorcode);
		}
	}

	/// <summary>
	/// Rows counted for the reply being processed, reset at the start of each rebuild.
	/// </summary>
	private int resultCount = 0;

    /// <summary>
    /// 0 = sorry text
    /// 1 = server not reachable
    /// </summary>
    /// <param name="texttype"></param>
	private void AddEmptyText(int texttype = 0)
	{
		GameObject go = Instantiate(autocompletePrefab);
        go.name = "AutoComplete_line";
        go.SetActive(true);
		this.autocompleteList.Add(go);
		go.transform.SetParent(scrollcontainer.gameObject.transform);
        go.GetComponentInChildren<Button>().enabled = false;
		go.transform.localScale = Vector3.one;
		
		var found = Helper.FindInChildren(go, "Text");
        switch (texttype) {
            case 0:
                found.GetComponent<Text>().text = localization.GetTextWithKey("SEARCH_EMPTY_AUTOCOMPLETE", "No matching results");
                break;
            case 1:
                found.GetComponent<Text>().text = localization.GetTextWithKey("SEARCHENGINE_NOTREACHABLE", "Searchengine unreachable");
                break;
            default:
                break;
        };

		var found3 = Helper.FindInChildren(go, "fullover");
		var image3 = found3.GetComponent<Image>();
		image3.color = new Color(0.5f, 000f, 0f);
        var image = Helper.FindInChildren(go, "Image");
        image.GetComponent<Image>().enabled = false;
        var ball = Helper.FindInChildren(go, "ball");
        if(ball) ball.GetComponent<Image>().enabled = false;

        found.GetComponent<Text>().color = Color.white;
        found.GetComponent<Text>().alignment = TextAnchor.MiddleCenter;



        var RTransform = found.GetComponent<RectTransform>();
        RTransform.anchoredPosition = new Vector2(0, 0);

		go.GetComponent<Image>().color = new Color32(255, 154, 34, 255);

    }


	/// <summary>
	/// When the field has text, closing picks the first place suggestion through GetFirstValue,
	/// which closes the dropdown itself. If there is no such row, the field is emptied with the
	/// automatic-entry flag set, so the emptying sends no query, and the dropdown is closed.
	/// </summary>
	public void OnCloseSearchExternal()
	{
		if (GetFirstValue(inputfield.text) == false)
		{
			StaticHelper.searchinputfieldAutomaticEntry = true;
			inputfield.text = string.Empty;
			OnCloseSearch2();
		}

		
	}

	/// <summary>
	/// Destroys every row and hides the backdrop and the dropdown. If the advanced search panel
	/// object and its child are found, it then runs that panel's search.
	/// </summary>
	public void OnCloseSearch2()
	{
		var completelistCount = this.autocompleteList.Count;
		for (var i = 0; i < completelistCount; i++)
		{
			Destroy(autocompleteList[completelistCount - 1 - i]);
			autocompleteList.RemoveAt(completelistCount - 1 - i);
		}
		references.Clear();

		grey.SetActive(false);
		AutoCompleteListContianer.SetActive(false);


		GameObject GameObject3 = GameObject.Find("Advanced Search Panel Father");
		if (GameObject3)
		{
			GameObject GameObject4 = Helper.FindInChildren(GameObject3, "Advanced Search Panel");
			if (GameObject4)
			{
				var searchOptions = GameObject3.GetComponent<SearchOptionsScript>();
				searchOptions.OnSearchButtonClicked();
			}
		}
	}

	/// <summary>
	/// Runs when searching begins. It shows the saved-search row if saved text exists, and forgets
	/// the last pick once the field text no longer contains it; an empty savedvalue is always
	/// contained, so it stays empty.
	/// </summary>
	public void OnSearchStarted()
	{
		if (bufferme.HasKey("savedtext") && !string.IsNullOrEmpty(bufferme.GetString("savedtext")))
		{

			FillWithDefaultSearch();
		}

		if (inputfield.text.Contains(this.savedvalue) == false)
		{
			this.savedvalue = string.Empty;
		}

		grey.SetActive(true);
	}

	/// <summary>
	/// Looks in the last parsed reply for the prediction whose description matches value, ignoring
	/// case. DontTrigger is set before the text is written, so the change event that follows sends
	/// no query. When isCalledBySpace is true, a trailing space is added to the written text.
	/// </summary>
	public void OnAutocompleteChoiceSelected(string value, bool isCalledBySpace)
	{
		var completelistCount = json["predictions"].Count;
		for (var i = 0; i < completelistCount; i++)
		{
			if (json["predictions"][i]["description"].ToString().ToLower() == value.ToLower())
			{
				Debug.Log("Ref:" + i + ":" + json["predictions"][i]["reference"].ToString());
				DontTrigger = true;
				if (isCalledBySpace == false)
				{
					inputfield.text = value;
				}
				else
				{
					inputfield.text = value + " ";
				}
				SavedReference = json["predictions"][i]["reference"].ToString();
				savedvalue = value;
				OnCloseSearch2();
				break;
			}
		}
	}

	/// <summary>
	/// Picks the first row whose reference is not a space, which is the first prediction: with
	/// references [" ", " ", "r1"] it takes index 2. It reads that row's text from the objects
	/// tagged cityautocompleteelement at the same index, writes the text with the automatic-entry
	/// flag set, and closes the dropdown. Returns false for an empty field or when no prediction
	/// row exists.
	/// </summary>
	public bool GetFirstValue(string value)
	{

		if (inputfield.text == string.Empty)
		{
			return false;
		}

		var completelistCount = this.references.Count;
		for (var i = 0; i < completelistCount && i < autocompleteList.Count; i++)
		{
			if (references[i] != " ")
			{
				this.SavedReference = references[i];
				this.savedvalue = Helper.FindInChildren(autocompleteList[i], "Text").GetComponent<Text>().text;
				StaticHelper.searchinputfieldAutomaticEntry = true;
				inputfield.text = this.savedvalue;
				OnCloseSearch2();
				return true;
			}
		}

		return false;
	}


}
