/*
 * Sets up a swipeable explanation panel whose page-indicator dots follow the scroll snap's current
 * page, shown only until it has been dismissed once. Awake counts the pages, picks the matching
 * 3-, 4- or 5-dot indicator, and strips the green button from every page except the last. It then
 * shows or hides the panel from the stored flag. Update lights the dot of the current page.
 */
using UnityEngine;
using UnityEngine.UI;
using YoutubeExtractor;

public class ExplainCanvasContentCounter : MonoBehaviour {
	
	private GameObject social_anchor;
	private GameObject bottom_anchor;
	private GameObject Scroll_View;
	private ScrollSnapRect snap;
	private GameObject pageindic;
	private GameObject play_button;

	/// <summary>
	/// Showing the panel hides the play button and both anchors so only the explanation is visible;
	/// HideExplain reverses each of these.
	/// </summary>
	private void DisplayExplain()
	{
		play_button.SetActive(false);
		gameObject.SetActive(true);
		social_anchor.SetActive(false);
		bottom_anchor.SetActive(false);
	}

	private void HideExplain()
	{
		play_button.SetActive(true);
		social_anchor.SetActive(true);
		bottom_anchor.SetActive(true);
		gameObject.SetActive(false);
	}

	public void QuitButtonPressed()
	{
		bufferme.SetInt("explain_pages_displayed",1);
		HideExplain();
	}


	// Use this for initialization
	void Awake () {
		play_button=GameObject.Find("play_button");
		social_anchor=GameObject.Find ("social_anchor");
		bottom_anchor=GameObject.Find ("bottom_anchor");
		Scroll_View=GameObject.Find ("Scroll_View");
		snap=Scroll_View.GetComponent<ScrollSnapRect> ();
		int amount_pages = 0;
		// Passing true includes inactive children, so hidden pages still count.
		foreach (Transform subpage in gameObject.GetComponentsInChildren<Transform>(true))
		{
			if(subpage.gameObject.GetComponent<aasetuigfx>())
			{
				amount_pages++;
			}
		}

		GameObject pages_3=Helper.FindInChildren(gameObject,"pages_3");
		GameObject pages_4=Helper.FindInChildren(gameObject,"pages_4");
		GameObject pages_5=Helper.FindInChildren(gameObject,"pages_5");
		switch (amount_pages)
		{
		case 3:
		// Any count other than 4 or 5, for example 2 or 6, falls back to the 3-dot indicator.
		default:
			pageindic=pages_3;
			pages_4.SetActive(false);
			pages_5.SetActive(false);
			break;
		case 4:
			pageindic=pages_4;
			pages_3.SetActive(false);
			pages_5.SetActive(false);
			break;
		case 5:
			pageindic=pages_5;
			pages_3.SetActive(false);
			pages_4.SetActive(false);
			break;
		}
		GameObject prevbutton=null;
		// Each pass destroys the previous page's green button, so pages 1 to 4 lose theirs and
		// only page5 keeps one.
		for(int i=0;i<5;i++)
		{
			
			GameObject myobject=Helper.FindInChildren(Scroll_View,"page"+(i+1));
			GameObject greenbutton=Helper.FindInChildren(myobject,"greenbutton");
			if(prevbutton!=null)
			{
				Destroy(prevbutton);
			}
			prevbutton=greenbutton;
		}

		if(bufferme.HasKey("explain_pages_displayed"))
		{
			HideExplain();
		}
		else
		{
			DisplayExplain();
		}
		// Called once here so the correct dot is lit before the first frame renders.
		Update ();
	}
	
	// Update is called once per frame
	void Update () {
		for (int i=0;i<5;i++)
		{
			// Stops at the first missing ball, so a 3-dot indicator is handled with the same loop
			// of 5.
			GameObject myball=Helper.FindInChildren(pageindic,"ball"+(i+1));
			if(myball==null)
			{
				break;
			}
			myball=Helper.FindInChildren(myball,"select");
			if(snap._currentPage==i)
			{
				myball.SetActive(true);
			}
			else
			{
				myball.SetActive(false);
			}
		}
		
	}
}
