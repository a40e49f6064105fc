/*
 * Awake finds the popup and the main camera under overallinterface.GetOver; OnQuit turns the
 * camera back on and hides the popup.
 */
using UnityEngine;

public class confirmemail : MonoBehaviour
{
	GameObject SpecialDisplay_popup;GameObject NormalCamera;

	// Use this for initialization
	void Awake ()
	{
		GameObject over=overallinterface.GetOver();
		if(over!=null)
		{
			SpecialDisplay_popup=	Helper.FindInChildren(over,"SpecialDisplay_popup");	
			NormalCamera=	Helper.FindInChildren(over,"Main Camera");
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	public void ConfirmEmail()
	{
	}
	public void OnQuit()
	{
		// This needs Awake to have found both objects, which does not happen when GetOver returns
		// null.
		NormalCamera.SetActive(true);
		SpecialDisplay_popup.SetActive(false);
	}
}
