/*
 * Drives the search panel: on start it labels and textures the trip-type and category buttons, and
 * on search it turns typed text, chosen languages and an optional autocompleted place into a query
 * string. When the text still holds the place picked in AutocompletScript, OnSearchButtonClicked
 * first asks the Google Places details service for it, and AnswerReceived appends latitude,
 * longitude and a radius before calling TriggerSearch. TriggerSearch appends
 * FillQueryWithApiSearch and stores the query in bufferme. In gamelistwebview.IAM mode it also has
 * SearchCall fetch results, which SearchListRecovered writes to disk and shows in the shared web
 * view. A static flag keeps a second request from starting while one is pending.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.IO;
using LitJson;
using System.Collections.Generic;
using System.Globalization;
using BestHTTP;

public class SearchOptionsScript : MonoBehaviour
{
    private JsonData json;
    public GameObject SearchLanguagePenel;
    public GameObject KidsButton;
    public GameObject[] GameTypes;
    public InputField searchinput;
    private string TripTypesFilter = string.Empty;
    public string mainquery = string.Empty;
    private string DifficultyTypeFilter = string.Empty;
    private string SearchWordFilter = string.Empty;
    /// <summary>
    /// Each name yields three things: a child object name, by stripping the prefix and extension; a
    /// localization key; and a lower-case texture file name. The button hierarchy must therefore
    /// use the same spellings.
    /// </summary>
    private string[] TypeNames = { "type_Audioguide.png", "type_Game.png", "type_Map.png",  "type_Museum.png", "type_Tour.png", "type_TreasureHunt.png" };
    private string[] CategoryNames = { "categories_Action.png", "categories_Tourist.png", "categories_Contest.png", "categories_Culture.png", "categories_Bachelor.png", "categories_Event.png", "categories_Culinary.png", "categories_Fun.png", "categories_Kids.png" };

    private string[] languagecodes;
    public Text languageCodeVisual1;
    public Text languageCodeVisual2;
    private int count = 0;
    private GameObject[] languageitems;
    private bool searchingposition = false;
    private checkinternet myinternet;
    private GameObject searchgreyall;
    /// <summary>
    /// Static, so every instance shares it. SearchCall sets it and SearchListRecovered clears it on
    /// result 0 or 1. While it is set, TriggerSearch sends no new request.
    /// </summary>
    private static bool testSearchListRecovered = false;
    private IEnumerator Start()
    {
        Helper.DebugAwake(this.GetType().ToString());
        searchgreyall = Helper.FindInChildren(gameObject.transform.parent.gameObject, "searchgreyall");
        if (searchgreyall != null)
        {
            searchgreyall.SetActive(false);
        }
        // The labelled buttons are only set up outside IAM mode. In IAM mode only the connectivity
        // checker is fetched, which TriggerSearch consults before sending.
        if (!gamelistwebview.IAM)
        {
            foreach (string myson in TypeNames)
            {
                // For "type_Audioguide.png" this finds the child "Audioguide", sets its text from
                // the key "GAMELIST_TYPE_AUDIOGUIDE" and loads brandfiles/type_audioguide.png onto
                // its Image child.
                GameObject myitem = Helper.FindInChildren(gameObject, myson.Replace(".png", "").Replace("type_", ""));
                Text mytext = Helper.FindInChildren(myitem, "Text").GetComponent<Text>();
                myitem = Helper.FindInChildren(myitem, "Image");
                mytext.text = localization.GetTextWithKey("GAMELIST_" + myson.Replace(".png", "").ToUpper());
                string filepath = Application.persistentDataPath + "/brandfiles/" + myson.ToLower();
                Texture2D mytexture = texturestack.LoadTextureStackFile(filepath, true);
                StaticHelper.SetTextureOnGameObject(myitem, mytexture);
                // Yielding once per button spreads the texture loading over several frames instead
                // of doing all of it in one.
                yield return null;
            }
            foreach (string myson in CategoryNames)
            {
                GameObject myitem = Helper.FindInChildren(gameObject, myson.Replace(".png", "").Replace("categories_", ""));
                Text mytext = Helper.FindInChildren(myitem, "Text").GetComponent<Text>();
                myitem = Helper.FindInChildren(myitem, "Image");
                mytext.text = localization.GetTextWithKey("GAMELIST_" + myson.Replace(".png", "").ToUpper());
                string filepath = Application.persistentDataPath + "/brandfiles/" + myson.ToLower();
                Texture2D mytexture = texturestack.LoadTextureStackFile(filepath, true);
                StaticHelper.SetTextureOnGameObject(myitem, mytexture);
                yield return null;
            }
        }
        else
        {
            GameObject myover = overallinterface.GetOver();
            if (myover != null)
            {
                myinternet = myover.GetComponent<checkinternet>();
            }
        }
        Helper.DebugAwake(this.GetType().ToString());
    }

    private void Update()
    {

    }

    public void OnLanguageSearchClicked()
    {
        GlobalAnalytics.LogEvent("Search_LanguagePanelClicked");
    }

    public void OnLanguageSearchClosed()
    {
    }

    public void OnSearchButtonClicked()
    {
        mainquery = string.Empty;
        // The check is case-insensitive. The picked place must still appear in the text and a
        // place must have been picked; otherwise the search runs at once without a location.
        if (GetComponent<AutocompletScript>().inputfield.text.ToLower().Contains(GetComponent<AutocompletScript>().savedvalue.ToLower()) && GetComponent<AutocompletScript>().savedvalue != string.Empty)
        {
            searchingposition = true;
            string url = "https://maps.googleapis.com/maps/api/place/details/json?key=YOUR_GOOGLE_PLACES_API_KEY&reference=" + GetComponent<AutocompletScript>().SavedReference;

            var request = checkinternet.get(Helper.HTTP_Logger(url),AnswerReceived);
            request.SetHeader("Content-Type", "application/json; charset=UTF-8");
            request.Send();
            // Returning here leaves the search to AnswerReceived, which runs when the details
            // reply arrives.
            return;
        }
        else
        {
            searchingposition = false;
            TriggerSearch();
        }

    }

    private void AnswerReceived(HTTPRequest request, HTTPResponse response)
    {
        // With no response at all, nothing further happens and no search starts. A response that
        // is not a success still searches, only without location parameters.
        if (response != null)
        {
            bool range = false;
            if (response.IsSuccess)
            {
                //start parsing details
                json = JsonMapper.ToObject(response.DataAsText);
                double lat1 = 0;
                double lat2 = 0;
                double long1 = 0;
                double long2 = 0;
                double lat = 0;
                double lon = 0;
                try
                {
                    // Any exception while reading the viewport sets range, which falls back to a
                    // fixed diameter of 60. A value that fails to parse stays 0.
                    double.TryParse(json["result"]["geometry"]["viewport"]["northeast"]["lat"].ToString(), out lat1);
                    double.TryParse(json["result"]["geometry"]["viewport"]["northeast"]["lng"].ToString(), out long1);
                    double.TryParse(json["result"]["geometry"]["viewport"]["southwest"]["lat"].ToString(), out lat2);
                    double.TryParse(json["result"]["geometry"]["viewport"]["southwest"]["lng"].ToString(), out long2);
                }
                catch
                {
                    range = true;
                    Debug.Log("average range not found for " + GetComponent<AutocompletScript>().savedvalue);
                }

                try
                {
                    double.TryParse(json["result"]["geometry"]["location"]["lat"].ToString(), out lat);
                    double.TryParse(json["result"]["geometry"]["location"]["lng"].ToString(), out lon);
                }
                catch
                {
                    Debug.Log("location not found for " + GetComponent<AutocompletScript>().savedvalue);
                    return;
                }

                double AverageRange = 0;
                if (!range)
                {
                    AverageRange = GeoDistance(new locWGS84(lat1, long1), new locWGS84(lat2, long2));
                }
                else
                {
                    AverageRange = 60;
                }
                // The viewport diagonal is treated as a diameter and halved into a radius: a 10 km
                // diagonal gives maxDistance=5, and the fallback gives 30.
                AverageRange = AverageRange / 2;
                // Like every other query piece, this part starts with "&", so TriggerSearch can
                // strip one leading separator.
                mainquery = mainquery + "&latitude=" + lat.ToString(CultureInfo.InvariantCulture) + "&longitude=" + lon.ToString(CultureInfo.InvariantCulture) + "&maxDistance=" + AverageRange.ToString(CultureInfo.InvariantCulture) ;
            }
            TriggerSearch();
        }
    }

    public void TriggerOK(){
        mainquery = string.Empty;
        TriggerSearch();
    }

    public void SearchCall(string mainquery_in) 
    {
        // The previous results file is removed before each request, so afterwards it exists only
        // if this search's reply contains "Description".
        if (File.Exists(Application.persistentDataPath + "/searchlist.txt"))
        {
            File.Delete(Application.persistentDataPath + "/searchlist.txt");
        }
        FindObjectOfType<GameDetailsManager>().UpdateJavascript("loading", string.Empty);

        // The base URL is forced to https, then the query and the preferred-language suffix are
        // appended. brandId is added unless the brand's precise name contains the tested word.
        string url = trip_portal.BASEURL.Replace("http", "https") + "GameList/applist?" + mainquery_in + gamelistwebview.GetPreferredLanguage();
        if (!BrandData.BrandPreciseName.ToLower().Contains("taltano"))
        {
            url = url + "&brandId=" + BrandData.BrandId;
        }
        // Set before sending, so TriggerSearch refuses further searches until SearchListRecovered
        // clears it.
        testSearchListRecovered = true;
        var request = checkinternet.get(
            Helper.HTTP_Logger(url),
            SearchListRecovered);
        request.SetHeader("Content-Type", "application/json; charset=UTF-8");
        checkinternet.BestHTTPHeader(request);
        request.Send();
    }

    public void TriggerSearch(string forcedquery = "")
    {
        // An empty forcedquery extends the current mainquery, which may already hold location
        // parameters from AnswerReceived. A forced query replaces it as given.
        if (forcedquery == string.Empty)
        {
            mainquery = mainquery + FillQueryWithApiSearch();
            //save the text in cache as well, this way the screen can be setup accordingly on launch
            bufferme.SetString("savedquery", mainquery);
            if (searchinput != null)
            {
                bufferme.SetString("savedtext", searchinput.text);
            }
        }
        else
        {
            mainquery = forcedquery;
        }
        if (gamelistwebview.IAM)
        {
            bufferme.DeleteKey("current_gamecode");
            // This only blocks when the checker exists and reports offline; with no checker, the
            // search goes ahead.
            if (myinternet != null && !myinternet.connected)
            {
                overallinterface.ShowInternetError("TriggerSearch gamelistwebview.IAM");
                return;
            }
            if (!testSearchListRecovered)
            {
                // Drops the leading separator, so "&search=old town" becomes "search=old town".
                // The block below then URL-escapes everything after the search parameter's '='.
                mainquery = mainquery.Length > 0 ? mainquery.Substring(1) : mainquery;
                bufferme.SetString("savedquery", mainquery);
                if (searchgreyall != null)
                {
                    searchgreyall.SetActive(true);
                }
                if (mainquery.StartsWith("search") || mainquery.Contains("&search="))
                {
                    int equalsindex = mainquery.StartsWith("search") ? mainquery.IndexOf('=') : mainquery.IndexOf("&search=") + 7;
                    string firstpart = mainquery.Substring(0, equalsindex);
                    string secondpart = mainquery.Substring(equalsindex + 1);
                    mainquery = ((firstpart) + "=" + WWW.EscapeURL(secondpart));
                }
                SearchCall(mainquery);
            }
        }
        else
        {
            // Outside IAM mode no request is made here; the query is only stored in bufferme and
            // the panel is closed.
            Helper.FindInChildren(gameObject, "Advanced Search Panel").SetActive(false);
        }
    }

    private void DialogFinished(bool result)
    {
    }
    private void SearchListRecovered(HTTPRequest req, HTTPResponse resp)
    {
        // The result code selects the branch: 0 shows the results, 1 shows an alert and a cached
        // page, and 2 does nothing, leaving the flag and the grey overlay as they are.
        switch (overallinterface.TestInternetFailed(resp, req, "[DL_PROPIC]"))
        {
            case 0:
                Helper.FindInChildren(gameObject, "Advanced Search Panel").SetActive(false);
                if (searchgreyall != null)
                {
                    searchgreyall.SetActive(false);
                }
                string mychaintowrite = resp.DataAsText;
                // Only the first 128 characters of a longer body are logged.
                if (resp.DataAsText.Length > 128)
                {
                    logger.LogText("Searchreturn : " + resp.StatusCode + " " + resp.DataAsText.Substring(0, 128), 0);
                }
                else
                {
                    logger.LogText("Searchreturn : " + resp.StatusCode, 0);
                }
                /* writing result as local html */
                testSearchListRecovered = false;
                gamelistwebview.lastMergeLocalDLHTML = 0;
                // A body containing "Description" is treated as a result list, saved and merged as
                // "search"; anything else shows the "any" page.
                if (mychaintowrite.Contains("Description"))
                {
                    File.WriteAllText(Application.persistentDataPath + "/searchlist.txt", mychaintowrite);
                    gamelistwebview.MergeLocalDLHTML("search");
                    gamelistwebview.webviewrequestedunity = false;
                    gamelistwebview.webView.Reload();
                    gamelistwebview.webView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
                }
                else
                {
                    if (searchgreyall != null)
                    {
                        searchgreyall.SetActive(false);
                    }
                    gamelistwebview.MergeLocalDLHTML("any");
                    gamelistwebview.webView.Reload();
                    gamelistwebview.webView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
                }
                break;
            case 1:
                // Clearing the flag here lets the user search again. The web view falls back to
                // the cached index page in the persistent data path.
                testSearchListRecovered = false;
                if (searchgreyall != null)
                {
                    searchgreyall.SetActive(false);
                }
                NativeToolkit.ShowAlert(localization.GetTextWithKey("WARNINGTITLE_INTERNET"), "Search lookup failed.", DialogFinished, "Ok");
                gamelistwebview.webView.url = UniWebViewHelper.persistantPathURLForPath("cacheWelberexLarge/index.html");
                gamelistwebview.webView.Load();
                gamelistwebview.webView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
                Helper.FindInChildren(gameObject, "Advanced Search Panel").SetActive(false);
                break;
            case 2:    
                break;
        }
    }
       
    /// <summary>
    /// Returns statute miles, unless unit is 'K' for kilometres or 'N' for nautical miles.
    /// </summary>
    private double Distance(double lat1, double lon1, double lat2, double lon2, char unit)
    {
        double theta = lon1 - lon2;
        double dist = Math.Sin(lat1) * Math.Sin(lat2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Cos(theta);
        dist = Math.Acos(dist);
        dist = dist * 60 * 1.1515;
        if (unit == 'K') 
{
            dist = dist * 1.609344;
        } 
        else if (unit == 'N') 
        {
            dist = dist * 0.8684;
        }
        return dist;
    }

    /// <summary>
    /// Computes the haversine great-circle distance in kilometres on a 6371 km sphere. Math.Min
    /// clamps sqrt(a) to 1 so that rounding cannot push Asin outside its domain.
    /// </summary>
    public double GeoDistance(locWGS84 loc1, locWGS84 loc2)
    {
        double R = 6371; // Radius of the earth in km
        double dLat = toRadian(loc2.Latitude - loc1.Latitude);  // toRadian below
        double dLon = toRadian(loc2.Longitude - loc1.Longitude);
        double a =
            Math.Sin(dLat / 2) * Math.Sin(dLat / 2) +
            Math.Cos(toRadian(loc1.Latitude)) * Math.Cos(toRadian(loc2.Latitude)) *
            Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
        double c = 2 * Math.Asin(Math.Min(1, Math.Sqrt(a)));
        return R * c;
    }

    private double toRadian(double val)
    {
        return (Math.PI / 180) * val;
    }

    public void Clean(){

    }

    /// <summary>
    /// A non-empty forcedquery is returned unchanged. Otherwise the result is the language filter,
    /// added only on the GameList scene outside IAM mode, followed by "&amp;search=" and the typed
    /// text.
    /// </summary>
    public string FillQueryWithApiSearch(string forcedquery = "")
    {
        if (forcedquery != string.Empty)
        {
            return forcedquery;
        }
        //first we do the language filtering
        string url = string.Empty;
        if (overallinterface.lastloadedlevelname == "GameList" && !gamelistwebview.IAM)
        {
            url = populatelanguages.GetSearchFilterString();
        }
        //now the serach line query filtering
        if (searchinput.text != string.Empty)
        {
            string mystr = searchinput.text;
            string suffix = GetComponent<AutocompletScript>().savedvalue;
            if (suffix != string.Empty)
            {
                if (mystr.IndexOf(suffix, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    // The autocompleted place name is removed from the term, since the place
                    // reaches the query as coordinates: "museums Paris" with "Paris" picked sends
                    // "&search=museums ".
                    mystr = mystr.Remove(mystr.IndexOf(suffix, StringComparison.OrdinalIgnoreCase), suffix.Length);
                }
            }
            string insidetest = mystr.Replace(" ", string.Empty);
            // Text left with only spaces adds no search term.
            if (insidetest != string.Empty)
            {
                url = url + "&search=" + mystr;
            }
        }
        return url;
    }

    public void Exit()
    {
        Helper.FindInChildren(gameObject, "Advanced Search Panel").SetActive(false);
    }

    public void Void()
    {

    }
}
