/*
 * Replaces a short language code in the attached Text with that language's display name. It checks
 * on every frame, so text filled in later is also caught. Each code maps to an index that selects
 * the name; unknown text is left alone.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LanguageCode_textAdapt : MonoBehaviour {

    private static Dictionary<string, int> map = new Dictionary<string, int>
    {
        { "de", 0 },
        { "it", 1 },
        { "es", 2 },
        { "nl", 3 },
        { "fr", 4 },
        { "en", 5 },
        { "zh", 6 },
    };

    private bool done = false;

	void Start () {
	}
	void Update () {
		
        if (this.GetComponent<Text>().text != string.Empty)
        {
            int languageIndex;
            // After a swap the text is a name, not a code, so this lookup fails and later frames
            // leave it unchanged; "fr" becomes "Français" once.
            if (!map.TryGetValue(this.GetComponent<Text>().text, out languageIndex))
            {
                return;
            }

            switch (languageIndex)
            {
                case 0:
                    this.GetComponent<Text>().text = "Deutsch";
                    break;
                case 1:
                    this.GetComponent<Text>().text = "Italiano";
                    break;
                case 2:
                    this.GetComponent<Text>().text = "Español";
                    break;
                case 3:
                    this.GetComponent<Text>().text = "Nederlands";
                    break;
                case 4:
                    this.GetComponent<Text>().text = "Français";
                    break;
                case 5:
                    this.GetComponent<Text>().text = "English";
                    break;
                case 6:
                    this.GetComponent<Text>().text = "Chinese";
                    break;
            }

        }

    }
}
