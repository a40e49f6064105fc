/*
 * Call-to-action link button. Other code sets the static myxml; a coroutine copies its
 * CallToAction value into the static url and clears myxml, and a click opens that url. The button
 * is shown at scale one and hidden at zero. With a center_anchor in the scene it shows only while
 * the first active text-detect object's bottompoint is above the bottom fifteenth of the screen.
 * Without one it follows aftercontinue.
 */
using System.Xml;
using UnityEngine;

public class button_url_moredetails : MonoBehaviour
{
    private Camera m_ViewCamera;

    public static System.Xml.XmlNode myxml;
    public bool storyboardurl = false;
    private GameObject cent;

    public static bool aftercontinue = false;

    public static string url = string.Empty;
    private string[] colorallpanels = new string[]{
        "urlbuttoninner",
        "primary",
        "urlbuttonborder",
        "secondary",
        "My_text",
        "secondary"
    };
    private GameObject[] textdetect = new GameObject[3];

    private void Awake()
    {
        // Reset on each wake, so in anchorless scenes only a later set shows the button.
        aftercontinue = false;
        this.cent = GameObject.Find("center_anchor");
        if (this.cent != null)
        {
            textdetect[0] = GameObject.Find("textdetect");
            textdetect[1] = GameObject.Find("textdetect2");
            textdetect[2] = GameObject.Find("textdetect3");
        }
        Helper.ColorMyChildren(this.colorallpanels, this.gameObject);
        GameObject camera = GameObject.Find("Main Camera");
        if (camera != null)
        {
            m_ViewCamera = camera.GetComponent<Camera>();
        }
        this.gameObject.transform.localScale = Vector3.zero;
        StartCoroutine("WaitUntilStoryboard");
    }

    private System.Collections.IEnumerator WaitUntilStoryboard()
    {
        this.gameObject.transform.localScale = Vector3.zero;


        while (true)
        {
            // Polls once per frame; each new myxml replaces the url and is then cleared, so it is
            // read once.
            while (myxml == null)
            {
                yield return null;
            }
            url = overallinterface.GetMyValueFromRootNode("CallToAction", myxml);

            myxml = null;
        }
    }

    private void Update()
    {
        if (url != string.Empty)
        {
            if (this.cent != null)
            {
                for (int c = 0; c < 3; c++)
                {
                    if (textdetect[c].activeInHierarchy)
                    {
                        GameObject jp = Helper.FindInChildren(textdetect[c], "bottompoint");

                        var pa = m_ViewCamera.WorldToScreenPoint(jp.transform.position);

                        // Screen y counts from the bottom; on a 1920-pixel-high screen the
                        // threshold is 128 pixels.
                        if (pa.y > Screen.height / 15)
                        {
                            this.gameObject.transform.localScale = Vector3.one;
                        }
                        else
                        {
                            this.gameObject.transform.localScale = Vector3.zero;
                        }
                        // Only the first active text-detect object decides.
                        break;
                    }
                }
            }
            else
            {
                if (aftercontinue)
                {
                    this.gameObject.transform.localScale = Vector3.one;
                }
                else
                {
                    this.gameObject.transform.localScale = Vector3.zero;
                }
            }

        }
        else
        {
            this.gameObject.transform.localScale = Vector3.zero;
        }
    }

    public void Button_Pressed()
    {
        if (url != string.Empty)
        {
            Application.OpenURL(url);

        }
    }

    private void OnDestroy()
    {
        // The statics outlive this object, so clearing them keeps a later instance from starting
        // with an old link.
        url = string.Empty;
        myxml = null;
    }
}
