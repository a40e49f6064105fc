using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static CatalogueSupport;

// The outside hosts the scripts name (connection test, IP look-ups, static maps, places) are answered by the server stand-in.
public class OutsideHostsTests : AppTest
{
	[Fact]
	public void Boot_IpLookUpsAnsweredWithoutLocation_NoConnectionAlert()
	{
		// Boot statics are reset first so this boot runs from the start rather than resuming an
		// earlier test's boot.
		BootTests.ResetBootStatics();
		BootScenes.Boot();
		// Waits, with a limit of 20, until the game list is active and both IP look-ups to /json
		// have been made.
		Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "GameList" && Requests("/json").Count == 2, 20));
		// One more second of frames gives any late connection alert time to show before the checks
		// below.
		Host.RunFor(1f);
		Assert.Equal(new[] { "GET /json 404", "GET /json 404" }, Requests("/json"));
		Assert.True(overallinterface.GetOver().GetComponent<checkinternet>().connected);
		Assert.DoesNotContain(PluginHost.Dialogs, d => d.StartsWith(localization.GetTextWithKey("WARNINGTITLE_INTERNET")));
		// Both look-ups were answered 404 with no location, so no detected location may be stored.
		Assert.False(bufferme.HasKey("IP_Location_detected"));
	}

	[Fact]
	public void GameDetailsPage_GameWithLocation_CachesItsMapImage()
	{
		GameDetailsManager manager = OpenGameList();
		manager.icon = new Texture2D(8, 8);
		Send("uniwebview://details?type=loadgamedetails&id=" + Game1 + "&lat=50.8467&lon=4.3525");
		// The expected file name joins the digits of the sent latitude and longitude without their
		// dots, 508467 and 43525.
		string map = Path.Combine(Application.persistentDataPath, "cacheMapLarge", "map50846743525.jpg");
		// The map counts as cached once a page script passes this path to MyFunc with 'mappath'.
		Assert.True(Host.RunUntil(() => Scripts("MyFunc('mappath'").Contains(map), 10));
		Texture2D image = new Texture2D(0, 0);
		// LoadImage returns true only if the cached bytes decode as an image; its size is then
		// checked as 512 by 256.
		Assert.True(image.LoadImage(File.ReadAllBytes(map)));
		Assert.Equal((512, 256), (image.width, image.height));
	}

	[Fact]
	public void SearchPlaceField_ListsStoredCities_PickedCitySearchesItsViewport()
	{
		OpenGameList();
		AutocompletScript autocomplete = SearchPanel();
		InputField input = autocomplete.inputfield;
		// The listener is wired here so that setting the text below drives the autocomplete.
		input.onValueChanged.AddListener(autocomplete.OnInputBoxValueChanged);

		input.text = "bru";
		Text[] rows = null;
		Assert.True(Host.RunUntil(() => (rows = autocomplete.scrollcontainer.GetComponentsInChildren<Text>()).Length > 0, 5));
		// Both stored cities that start with "bru" are listed, in this order.
		Assert.Equal(new[] { "Bruges, Belgium", "Brussels, Belgium" }, rows.Select(t => t.text));
		autocomplete.OnAutocompleteChoiceSelected("Brussels, Belgium", false);
		// Picking Brussels asks the game list for apps around its coordinates, and the wait ends
		// once exactly one such request is seen.
		Assert.True(Host.RunUntil(() => Requests("GameList/applist?latitude=50.8503&longitude=4.3517&maxDistance=7.82").Count == 1, 10));
		Assert.Equal(new[] { "GET /maps/api/place/details/json?key=YOUR_GOOGLE_PLACES_API_KEY&reference=place-brussels 200" }, Requests("place/details"));

		// A term typed beside the picked place in other letter case: the place is dropped from the term, the term is escaped.
		input.text = "old town brussels, belgium";
		autocomplete.GetComponent<SearchOptionsScript>().OnSearchButtonClicked();
		// "Brussels, Belgium" is cut from "old town brussels, belgium" regardless of case, which
		// leaves "old town ", and that is sent escaped as "old+town+".
		Assert.True(Host.RunUntil(() => Requests("&search=old+town+&").Count == 1, 10));
	}

	[Fact]
	public void ProfileCityField_ListsTheStoredPlacesStartingWithTheText()
	{
		GameObject panel = new GameObject("CityFieldGreyFader");
		cityAutocompleteScript city = panel.AddComponent<cityAutocompleteScript>();
		city.inputfield = Child(panel, "cityinput").AddComponent<InputField>();
		city.inputfield.onValueChanged.AddListener(city.OnInputBoxValueChanged);
		city.AutoCompleteListContianer = Child(panel, "list");
		city.autocompletePrefab = Child(panel, "cityitem");
		city.autocompletePrefab.AddComponent<cityselectscript>();
		Child(city.autocompletePrefab, "Text").AddComponent<Text>();
		// The item prefab stays inactive, and Host.Frame lets the new components run their first
		// frame before typing.
		city.autocompletePrefab.SetActive(false);
		Host.Frame();

		city.inputfield.text = "BRU";
		cityselectscript[] items = null;
		Assert.True(Host.RunUntil(() => (items = city.AutoCompleteListContianer.GetComponentsInChildren<cityselectscript>()).Length > 0, 5));
		// "BRU" in capitals still matches both stored cities, so the match ignores case, and each
		// item keeps the city name it shows.
		Assert.Equal(new[] { "Bruges", "Brussels" }, items.Select(c => c.CityName));
		Assert.Equal(new[] { "Bruges", "Brussels" }, items.Select(c => c.GetComponentInChildren<Text>().text));
	}

	// The download speed screen: when the first download fails, it goes on to the second.
	[Fact]
	public void DownloadTest_FirstDownloadFails_SecondStarts()
	{
		// The default proxy is saved here and restored in finally, so later tests are not sent
		// through the dead one.
		IWebProxy proxy = WebRequest.DefaultWebProxy;
		WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:9"); // nothing listens there: the first download fails at once
		try
		{
			new GameObject("Text2").AddComponent<Text>();
			GameObject first = new GameObject("Text1");
			first.AddComponent<Text>();
			first.AddComponent<testdownload>();
			// Polls up to 250 times, 20 ms apart (about 5 s), until a request to the second
			// download's host appears.
			for (int i = 0; i < 250 && !Host.NetRequests.Any(r => r.Url.Contains("downloads.example")); i++)
			{
				Thread.Sleep(20);
				Host.Frame();
			}
			Assert.Contains(Host.NetRequests, r => r.Url.Contains("downloads.example"));
		}
		finally
		{
			WebRequest.DefaultWebProxy = proxy;
		}
	}
}
