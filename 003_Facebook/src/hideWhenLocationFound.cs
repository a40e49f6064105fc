/*
 * Each frame shows its object only while no location has been detected and the most-popular filter
 * is off; the download-only filter hides it regardless.
 */
using UnityEngine;

public class hideWhenLocationFound : MonoBehaviour
{

	void Start () {
	
	}
	
    void Update()
    {
        bool visible = false;
        if (!overallinterface.locationDetected && bufferme.GetInt("filter_mostpopular", 0) == 0)
        {
            visible = true;
        }

        // for downloadonly we have a special treatment
        if (bufferme.GetInt("filter_downloadonly", 0) == 1)
        {
            visible = false;
        }

        Helper.SetVisible(this.gameObject, visible);
	}
}
