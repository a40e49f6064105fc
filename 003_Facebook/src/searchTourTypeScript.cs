/*
 * Drives a toggle item in the search panel: pressing it flips IsSelected, and DisplayItem repaints
 * it from that flag. Items with a language code also copy the new state into the matching
 * populatelanguages.languagesettings entries and onto the matching item under searchlanguages. Two
 * other handlers open and close the language panel by walking the hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;
using Helpers;

public class searchTourTypeScript : MonoBehaviour {
	public bool IsSelected;
	public Image background;
	public Text mytext;
	public string languagecode = string.Empty;
	
	void Awake () {
		Helper.DebugAwake(GetType().ToString());
		// Items named with languageitem, and the back button, are not repainted on wake.
		if(!gameObject.name.Contains("languageitem") && gameObject.name != "backbutton")
		{
			DisplayItem();
		}
		Helper.DebugAwake(GetType().ToString());
	}

	public void DisplayItem() //image
	{
		// Language entries show selection only by toggling their child circle.
		if(gameObject.name.Contains("langel"))
		{
			GameObject circle = Helper.FindInChildren(gameObject, "circle");
			circle.SetActive(IsSelected);
		}
		else
		{
			Image ownImg = GetComponent<Image>();
			Image back = gameObject.transform.parent.gameObject.GetComponent<Image>();
			GameObject go = Helper.FindInChildren(gameObject.transform.parent.gameObject, "Text");
			Text t = null;
			if(go != null)
			{
				t = go.GetComponent<Text>();
			}
			
			// The parent background is recoloured only when this object has its own Image.
			if(IsSelected)
			{
				if(ownImg != null)
				{
					ownImg.color = BrandData.gamelisttextcolor;
					if(back != null)
					{
						back.color = BrandData.bgcolor;
					}
				}
				if(t != null)
				{
					t.color = BrandData.gamelisttextcolor;
				}
			}
			else
			{
				if(ownImg != null)
				{
					ownImg.color = new Color(153f/255f,153f/255f,153f/255f);
					if(back != null)
					{
						back.color = Color.white;
					}
				}
				if(t != null)
				{
					t.color = new Color(153f/255f,153f/255f,153f/255f);
				}
			}
		}
	}
	
	public void OnLanguageBack()
	{
		GameObject panel = gameObject.transform.parent.parent.gameObject;
		panel.SetActive(false);
	}
	
	public void OnSelectLanguagePressed()
	{
		GlobalAnalytics.LogEvent("Search_LanguagePanelClicked");
		
		GameObject panel = gameObject;
		// Needs an ancestor with this exact name; past the root the parent is null.
		while(panel.name != "Advanced Search Panel Father")
		{
			panel = panel.transform.parent.gameObject;
		}
		
		GameObject langs = Helper.FindInChildren(panel, "multilanguages");
		langs.SetActive(true);
	}

	public void OnButtonPressed() 
	{
		if(!IsSelected)
		{
			IsSelected = true;
		}
		else
		{
			IsSelected = false;
		}
		
		if(languagecode != string.Empty)
		{
			int i = 0;
			// For an entry such as "English en", the last two characters give "en", and every
			// entry with that code takes the new state; entries of one character or less are
			// skipped.
			for(i = 0; i < populatelanguages.langnames.Length; i++)
			{
				if(populatelanguages.langnames[i].Length > 1)
				{
					string code = populatelanguages.langnames[i].Substring(populatelanguages.langnames[i].Length - 2);
					string clientname = populatelanguages.langnames[i].Replace (" "+code, string.Empty);
					if(code == languagecode)
					{
						populatelanguages.languagesettings[i] = IsSelected;
					}
				}
			}
			//fill the display too, if it is open
			GameObject langitem = null;
			
			GameObject parentpanel = GameObject.Find("searchlanguages");
			// Any code other than these six leaves langitem null, so nothing is mirrored.
			switch(languagecode)
			{
				case "nl":
				langitem = Helper.FindInChildren(parentpanel, "NL");
				break;
				
				case "en":
				langitem = Helper.FindInChildren(parentpanel, "EN");
				break;
				
				case "fr":
				langitem = Helper.FindInChildren(parentpanel, "FR");
				break;
				
				case "de":
				langitem = Helper.FindInChildren(parentpanel, "DE");
				break;
				
				case "ru":
				langitem = Helper.FindInChildren(parentpanel, "RU");
				break;
				
				case "zh":
				langitem = Helper.FindInChildren(parentpanel, "ZH");
				break;
			}
			
			
			if(langitem != null)
			{
				GameObject realitem = Helper.FindInChildren(langitem, "Image");
				searchTourTypeScript sc = realitem.GetComponent<searchTourTypeScript>();
				sc.IsSelected = IsSelected;
				sc.DisplayItem();
			}	
		}
		
		DisplayItem();
	}
	
	public void Deselect()
	{
		// Going through OnButtonPressed means deselecting also updates the language settings and
		// the mirrored item.
		if(IsSelected)
		{
			OnButtonPressed();
		}
	}
}
