/*
 * Applies the game's chosen font to the attached Text on Awake and again after each scene load.
 * The font prefab named by the buffered globalgamefont value is loaded from Resources once and
 * kept in overallinterface, parked at 1000,1000,1000 under fullinterface when that object exists.
 * Each Text then copies the font of the TextMesh found as currentgamefont under
 * overallinterface.myself, along with the shared font style.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadGameFont : MonoBehaviour
{

    static string lastFont = null;
    static GameObject currentgamefont;

    // Use this for initialization
    void Awake()
    {

        // world can't be created, advanced cheating issue!
        if (overallinterface.EarlReject() == true)
        {
            return;
        }

        GlobalGamefontStuff();
    }


    public void GlobalGamefontStuff()
    {

        GameObject ruuu = GameObject.Find("fullinterface");

        if (overallinterface.currentgamefontdata == null)
        {
            overallinterface.currentgamefontdata =
            UnityEngine.Object.Instantiate(Resources.Load("fonts/" + bufferme.GetString("globalgamefont"))) as GameObject;
            if (ruuu != null)
            {
                overallinterface.currentgamefontdata.transform.SetParent(ruuu.transform);
            }
            overallinterface.currentgamefontdata.transform.localPosition = new Vector3(1000, 1000, 1000);
            overallinterface.currentgamefontdata.name = "currentgamefont";
        }


        // Change all text
        if (overallinterface.myself != null)
        {
            GameObject currentgamefont = Helper.FindInChildren(overallinterface.myself, "currentgamefont");
            TextMesh UDpoopie = currentgamefont.GetComponent<TextMesh>();
            Text oi = gameObject.GetComponent<Text>();
            if (oi != null && UDpoopie != null)
            {
                // The object is switched off and back on around the change, so the Text goes
                // through disable and enable with the new font already set.
                gameObject.SetActive(false);
                oi.font = UDpoopie.font;
                oi.fontStyle = overallinterface.currentgamefontstyle;
                gameObject.SetActive(true);
            }
        }
    }


    void OnLevelWasLoaded(int level)
    {
        GlobalGamefontStuff();
    }
}
