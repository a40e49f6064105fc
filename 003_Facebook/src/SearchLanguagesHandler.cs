/*
 * Builds the language picker from the Languages text resource at startup: each line becomes one
 * instance of the prefab under the LanguageCodeList object, whose label shows every
 * space-separated word but the last, and whose SearchLanguageScript receives the last word as its
 * code.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class SearchLanguagesHandler : MonoBehaviour
{
    public GameObject LanguageCodePrefab;

    private void Start() { 

        TextAsset LanguageCodes = Resources.Load("Languages") as TextAsset;
        // Each newline-separated line yields one item, an empty line included; the line "Brazilian
        // Portuguese pt" gives the label " Brazilian Portuguese", with a leading space, and the
        // code "pt".
        string[] lines = LanguageCodes.text.Split("\n"[0]);
        foreach (string line in lines)
        { 
            GameObject newCode = Instantiate(LanguageCodePrefab);
            newCode.transform.SetParent(GameObject.Find("LanguageCodeList").transform);
            Helper.FindInChildren(newCode,"Text").GetComponent<Text>().text = "";
            //we need to set the language name
            for (int i = 0; i < line.Split(' ').Length-1; i++)
            {
                //we need to have spaces between language names.
                if (i != (line.Split(' ').Length - 1))
                {
                    Helper.FindInChildren(newCode, "Text").GetComponent<Text>().text = Helper.FindInChildren(newCode, "Text").GetComponent<Text>().text + " " + line.Split(' ')[i];
                }           
            }
            //now we need to set the language code
            newCode.GetComponent<SearchLanguageScript>().languagecode = line.Split(' ')[line.Split(' ').Length - 1];
            newCode.transform.localScale = Vector3.one;
        }
    }

    private void Update()
    {

    }

}
