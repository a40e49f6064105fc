/*
 * Each public method opens a store page for the same app through Application.OpenURL, with three
 * Android link forms and one iOS review link.
 */
using UnityEngine;
using UnityEngine.UI;




public class storeTest: MonoBehaviour
{
    void Start ()
    {
        
    }

    void Update ()
    {
       
       
    }

    public void AndroidA()
    {
        
        // Uses the market scheme with a package-name query.
        Application.OpenURL ("market://details?q=pname:" +  "com.MelroZo.Taltano");
    }
    public void AndroidB()
    {

        // Uses the market scheme with the package as an id.
        Application.OpenURL ("market://details?" + "id=com.MelroZo.Taltano");
    }
    public void AndroidC()
    {

        // Opens the same Play page over https.
        Application.OpenURL ("https://play.google.com/store/apps/details?id=" + "com.MelroZo.Taltano");
    }

    public void IosA()
    {
        Application.OpenURL ("https://userpub.itunes.apple.com/WebObjects/MZUserPublishing.woa/wa/addUserReview?type=Purple+Software&id=" + "YOUR_APP_STORE_ID" + "&mt=8&o=i");

    } 

    
}
