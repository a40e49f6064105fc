/*
 * Loads a string table from Resources chosen by system language and serves entries by key from the
 * static line list.
 */
using UnityEngine;

public class languagetreatment : MonoBehaviour {
	
	public static string myLanguage;
	public static TextAsset mytexts = null;
	public static string[] myList;
	
	void Awake() {
		ReleadTexts();
	}
	
	void Update () {
	}

	public static void ReleadTexts(){
		string strs;
		int i; 
		strs="strings_en";
		// Languages not listed here fall back to strings_en.
		switch (Application.systemLanguage) {
		case SystemLanguage.French:
			strs="strings_fr";
			break;
		case SystemLanguage.German:
			strs="strings_de";
			break;
		case SystemLanguage.Portuguese:
			strs="strings_pt";
			break;
		case SystemLanguage.Russian:
			strs="strings_ru";
			break;
		case SystemLanguage.Spanish:
			strs="strings_es";
			break;
		case SystemLanguage.Italian:
			strs="strings_it";
			break;
		case SystemLanguage.Dutch:
			strs="strings_nl";
			break;
		default:
			break;
		}
		mytexts = (TextAsset)Resources.Load(strs, typeof(TextAsset));
		myList = mytexts.text.Split('\n');
		i = myList.Length;
		while(i>0){i--;
			// Turns the two-character sequence backslash-n in the file into real line breaks.
			myList[i] = myList[i].Replace("\\n","\n");
		}
	}
	
	
	public static string GetTextWithKey(string key){
		int i = myList.Length;
		while(i>0){i--;
			if(myList[i].StartsWith(key)){
				int indexOfEqual = myList[i].IndexOf('=');
				return myList[i].Substring (indexOfEqual + 1);
			}
		}
		return "Error In Languagefile : "+key;
	}
	
}
