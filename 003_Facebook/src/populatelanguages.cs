/*
 * Holds the advanced-search selections and turns them into a query string. The language list is
 * read lazily from a text resource, with one static bool per line recording whether that language
 * is selected. OnEnable copies those bools onto the langel0, langel1, … buttons.
 * GetSearchFilterString reads the selected tour types and guides from the UI and adds the selected
 * languages.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class populatelanguages : MonoBehaviour
{
	public static List<string> mycompletelist;
	public static GameObject languageitem;
	static string[] names;
	// filled once, at the first read, from the Languages text resource ("English en"), none selected
	public static string[] langnames { get { if (names == null) { names = (Resources.Load ("Languages") as TextAsset).text.Split ('\n'); languagesettings = new bool[names.Length]; } return names; } }
	/// <summary>
	/// Same length and order as langnames, but allocated only by the first read of langnames, so
	/// read langnames before indexing this.
	/// </summary>
	public static bool[] languagesettings;

	public static string GetSearchFilterString()
	{
		string cachethis = string.Empty;
		GameObject maincanvas = GameObject.Find("Main Canvas");
		maincanvas = Helper.FindInChildren(maincanvas, "Advanced Search Panel");
		bool fi = true;
		GameObject panel1 = Helper.FindInChildren(Helper.FindInChildren(maincanvas, "tour types"), "Panel");
		// Only direct children of a Panel count; GetComponentsInChildren(true) also returns
		// inactive ones, so a selected entry that is hidden is still included.
		foreach (Transform child in panel1.GetComponentsInChildren<Transform>(true)) {
			if (child.parent.gameObject.name == "Panel") {
				GameObject img = Helper.FindInChildren (child.gameObject, "Image"); // one image is has name and dragndrop, the other only image
				searchTourTypeScript ddnds = img.GetComponent<searchTourTypeScript> ();
				if (ddnds.IsSelected) {
					if (fi) {
						// Example: selected types walk and quiz give "&gameType=walk,quiz"; with
						// nothing selected, the parameter is left out.
						cachethis = cachethis + "&gameType=" + child.gameObject.name;
						fi = false;
					} else 
						cachethis = cachethis + "," + child.gameObject.name;
				}
			}
		}

		fi = true;
		GameObject panel2 = Helper.FindInChildren(Helper.FindInChildren(maincanvas, "tour guides"), "Panel");
		foreach (Transform child in panel2.GetComponentsInChildren<Transform>(true)) {
			if (child.parent.gameObject.name == "Panel") {
				GameObject img = Helper.FindInChildren (child.gameObject, "Image"); // one image is has name and dragndrop, the other only image
				searchTourTypeScript ddnds = img.GetComponent<searchTourTypeScript> ();
				if (ddnds.IsSelected) {
					if (fi) {
						cachethis = cachethis + "&gameCategory=" + child.gameObject.name;
						fi = false;
					} else 
						cachethis = cachethis + "," + child.gameObject.name;
				}
			}
		}

		// build the language thing
		fi = true;
		// the language code is the last two characters of the name
		for (int i = 0; i < langnames.Length; ++i) {
			// Lines of length 0 or 1, such as a trailing empty line, are skipped; a selected
			// "English en" adds en, giving "&languageFilter=en".
			if (langnames [i].Length > 1 && languagesettings [i]) {
				string one = langnames [i].Substring (langnames [i].Length - 2);
				if (fi) {
					cachethis = cachethis + "&languageFilter=" + one;
					fi = false;
				} else
					cachethis = cachethis + "," + one;
			}
		}
		return cachethis;
	}

	IEnumerator Start()
	{
		yield return null;

	}

	void OnEnable()
	{
		// Walks langel0, langel1, … and stops at the first missing index, so a gap in the
		// numbering ends the scan.
		GameObject langel = Helper.FindInChildren (this.gameObject, "langel0");
		int cii = 0;
		while (langel != null) {
			GameObject toauto = Helper.FindInChildren (langel, "circle");

			searchTourTypeScript lang = langel.GetComponent<searchTourTypeScript> ();
			for (int i = 0; i < langnames.Length; ++i) {
				if (langnames [i].Length > 1) {
					string one = langnames [i].Substring (langnames [i].Length - 2);
					// A button matched by the last two characters takes its selection and circle
					// state from languagesettings; a button with no matching language is left
					// unchanged.
					if (one == lang.languagecode) {
						if (languagesettings [i]) {
							lang.IsSelected = true;
							toauto.SetActive (true);
						} else {
							lang.IsSelected = false;
							toauto.SetActive (false);
						}
					}
				}
			}

			cii++;
			langel = Helper.FindInChildren (this.gameObject, "langel" + cii);
		}
	}

}
