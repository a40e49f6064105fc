/*
 * Loads key=value string tables from Resources text assets named "strings_" plus a language code
 * into static dictionaries, and serves lookups from them. The main table follows the user's or
 * device language. It is built once and stays until RemoveExistingLanguage clears it. A second
 * table, used when callers ask for the game language, is rebuilt whenever the language read from
 * overallinterface's root node changes. Missing keys give an empty string, and some overloads
 * substitute a default.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine.UI;
using System;
using System.Text;

public class localization : MonoBehaviour {

    /// <summary>
    /// Code of the main table. It is set by ChangeLanguage and on each rebuild of the main table.
    /// </summary>
    public static string languagecode = "en";

    void Awake () {


		// User details are loaded first so the rebuild can use their language code and first name.
		if (bufferme.HasKey ("login_token")) {				
			StaticHelper.CurrentUserDetails = StaticHelper.LoadUserDetails();
		}


		ReloadTexts(false);
    }

    public static void ChangeLanguage (string Languagecode)
    {


		// This brand is always shown in English.
		if (BrandData.BrandPreciseName == "MiteTor") {
			Languagecode = "en";
		}

        languagecode = Languagecode;
        LoadLanguguage(languagecode);

    }


    private static void LoadLanguguage (string Languagecode)
	{
		// Clearing comes first because ReloadTexts returns early while a main table exists.
		RemoveExistingLanguage();

		ReloadTexts(false, Languagecode);
	}




	/// <summary>
	/// Fallback order: the user details' code, then the stored profile code when a login token
	/// exists, then the system language, with "en" for anything else. It does not change which
	/// table is loaded.
	/// </summary>
	public static string GetLanguage(){

		string p_languageCode = string.Empty;

		
		if (StaticHelper.CurrentUserDetails != null) {			
			p_languageCode = StaticHelper.CurrentUserDetails.LanguageCode;
		}
		
		if (p_languageCode == string.Empty || p_languageCode == null) {
			if (bufferme.HasKey ("login_token")) {
				p_languageCode = bufferme.GetString ("Profile_LanguageCode");
			}		
		}
		
		if (p_languageCode == string.Empty || p_languageCode == null) {
			switch (Application.systemLanguage) {
			case SystemLanguage.French:
				p_languageCode = "fr";
				break;
			case SystemLanguage.German:
				p_languageCode = "de";
				break;
			case SystemLanguage.Spanish:
				p_languageCode = "es";
				break;
			case SystemLanguage.Italian:
				p_languageCode = "it";
				break;
			case SystemLanguage.Chinese:
				p_languageCode = "zh";
				break;
			case SystemLanguage.ChineseSimplified:
				p_languageCode = "zh";
				break;
			case SystemLanguage.ChineseTraditional:
				p_languageCode = "zh";
				break;
			case SystemLanguage.Dutch:
				p_languageCode = "nl";
				break;
			case SystemLanguage.Russian:
				p_languageCode = "ru";
				break;
			default:
				p_languageCode = "en";
				break;
			}
		}

		if (p_languageCode == string.Empty || p_languageCode == null) {
			p_languageCode = "en";
		}

		logger.LogText ("GetLanguage : " + p_languageCode);
		
		return p_languageCode;
	}

	public static void RemoveExistingLanguage(){
		localizationdictionary = null;
	}
	
	/// <summary>
	/// Position matches the _indx values in ReloadTexts: 0 is "en" and 7 is "zh".
	/// </summary>
	private static string[] locextentions = new string[]{
		"en",
		"fr",
		"de",
		"es",
		"it",
		"nl",
		"ru",
		"zh"
	};
	
	private static IDictionary localizationdictionary = null;
	private static IDictionary localizationdictionary_game = null;
	
	private static void ReloadTexts(bool game = false, string uselanguagecode = null) {
		long _indx = 0;
		if (game) {
			localizationdictionary_game = null;
			localizationdictionary_game = new Dictionary<string, string> ();
		}
		else{
			if(localizationdictionary != null){
				return ;
			}
			else {
				localizationdictionary = new Dictionary<string, string> ();
			}
		
			// An explicit code wins over the user's code. Unknown codes leave _indx at 0, which is
			// "en". "FR" lowercases to "fr", which gives 1.
			if (uselanguagecode != null || (StaticHelper.CurrentUserDetails != null && StaticHelper.CurrentUserDetails.LanguageCode != null)) {
					var p_languageCode = uselanguagecode ?? StaticHelper.CurrentUserDetails.LanguageCode;
					switch (p_languageCode.ToLower ()) {
					case "fr":
						_indx = 1;
						break;
					case "de":
						_indx = 2;
						break;
					case "es":
						_indx = 3;
						break;
					case "it":
						_indx = 4;
						break;
					case "nl":
						_indx = 5;
						break;
					case "ru":
						_indx = 6;
						break;
					case "zh":
						_indx = 7;
						break;
					}
				
			} else {
				switch (Application.systemLanguage) {
				case SystemLanguage.French:
					_indx = 1;
					break;
				case SystemLanguage.German:
					_indx = 2;
					break;
				case SystemLanguage.Spanish:
					_indx = 3;
					break;
				case SystemLanguage.Italian:
					_indx = 4;
					break;
				case SystemLanguage.Chinese:
					_indx = 7;
					break;
				case SystemLanguage.ChineseSimplified:
					_indx = 7;
					break;
				case SystemLanguage.ChineseTraditional:
					_indx = 7;
					break;
				case SystemLanguage.Dutch:
					_indx = 5;
					break;
				case SystemLanguage.Russian:
					_indx = 6;
					break;
				}
			}
		
			if (BrandData.BrandPreciseName == "MiteTor") {
				_indx = 0;
			}
			
			if (_indx >= localization.locextentions.Length) {
				_indx = 0;
			}
			
			localization.languagecode = localization.locextentions [_indx];
			// On the main-table path, the file name always comes from this supported list.
			uselanguagecode = localization.languagecode;
		}
		
		
		
		// On the game-table path the given code is used as is. If no asset has that name, the main
		// language's file is used instead.
		TextAsset lfile = Resources.Load<TextAsset>("strings_"+uselanguagecode) ?? Resources.Load<TextAsset>("strings_"+localization.languagecode);
		
		string[] flines = lfile.text.Split (new char[] {'\n'} );
		
		// A line containing "=" starts an entry, and the lines after it without "=" are appended
		// with a space. "A=Hello", "world", "B=x" becomes "A=Hello world". The appended lines are
		// skipped later because they have no "=".
		for(int i=0;i<flines.Length;i++){
			
			if(flines[i].Contains("=")){
				int j;
				
				for(j=i+1;j<flines.Length;j++){
					if(flines[j].Contains("=")){
						break;
					}
					else{
						flines[i] = flines[i] + " " + flines[j];
					}
				}
				
				flines [i] =  flines [i].Replace("\r","\n");				
				// Only the first two parts are kept, so text after a second "=" is dropped.
				string[] localizationparts = flines [i].Split (new char[] {'='});
				localizationparts [1] = localizationparts [1].Replace ("taltano", BrandData.ProductName);
				localizationparts [1] = localizationparts [1].Replace ("Taltano", BrandData.ProductName);
				localizationparts [1] = localizationparts [1].Replace ("TALTANO", BrandData.ProductName);
				
				if(StaticHelper.CurrentUserDetails != null){
					localizationparts [1] = localizationparts [1].Replace ("<PlayerName>", StaticHelper.CurrentUserDetails.FirstName);
				}

				localizationparts [1] = localizationparts [1].Replace ("’", "'");
				localizationparts [1] = localizationparts [1].Replace ("–", "-");
				localizationparts [1] = localizationparts [1].Replace ("&amp;", "&");
				localizationparts [1] = localizationparts [1].Replace ("‘", "'");
				localizationparts [1] = localizationparts [1].Replace ("“", "\"");
				localizationparts [1] = localizationparts [1].Replace ("”", "\"");

				localizationparts [1] = localizationparts [1].Replace ("<br>", "\n");
				
				// Spaces are removed from keys so lookups do not depend on spacing.
				localizationparts [0] = localizationparts [0].Replace (" ", string.Empty);
				localizationparts [0] = localizationparts [0].Replace (" ", string.Empty);
				
				if(game){
					// The non-generic IDictionary indexer returns null for a missing key, so the
					// first occurrence of a key wins and later duplicates are ignored.
					if (localizationdictionary_game [localizationparts [0]] == null) {
						localizationdictionary_game.Add (localizationparts [0], localizationparts [1]);
					}
				}
				else{
					if (localizationdictionary [localizationparts [0]] == null) {
						localizationdictionary.Add (localizationparts [0], localizationparts [1]);
					}
				}
				
				
			}
			
			
		}
		
		
		lfile = null;
	}
	
	
	
	/// <summary>
	/// Falls back to default_str when the key is missing from the main table.
	/// </summary>
	public static string GetTextWithKey (string key, string default_str){
		string _str = GetTextWithKey (key);
		
		if (_str == string.Empty) {
			return default_str;		
		}
		return _str;
	}
	
	/// <summary>
	/// Same fallback, with the choice of table passed through.
	/// </summary>
	public static string GetTextWithKey (string key, string default_str, bool usergamelang){
		string _str = GetTextWithKey (key, usergamelang);
		
		if (_str == string.Empty) {
			return default_str;		
		}
		return _str;
	}
	
	/// <summary>
	/// Language the game table was last built for. A change triggers a rebuild.
	/// </summary>
	private static string lastgamelanguage = string.Empty;	
	public static string GetTextWithKey (string key, bool usegamelang = false){		
		
		IDictionary localizationdictionaryuse = null;
		
		if(usegamelang){
			var _lang = overallinterface.GetMyValueFromRootNode("LanguageCode",overallinterface.rootnode);
			
			if (BrandData.BrandPreciseName == "MiteTor") {
				_lang = "en";
			}

			if(_lang!=localization.lastgamelanguage){
				localization.lastgamelanguage = _lang;
				localization.ReloadTexts(true,_lang);
			}
			localizationdictionaryuse = localization.localizationdictionary_game;
		}
		
		// If the game table is not used, the main table is used, and it is built here if it does
		// not exist yet.
		if(localizationdictionaryuse == null){
			if(localizationdictionary == null){
				ReloadTexts ();
			}
			localizationdictionaryuse = localization.localizationdictionary;
		}
		
		// A missing key gives null from the indexer, so the method returns an empty string.
		if(localizationdictionaryuse[key]!= null){
			return (string)localizationdictionaryuse[key];
		}
		
		return string.Empty;
	}
}
