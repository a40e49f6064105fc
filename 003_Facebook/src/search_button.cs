/*
 * Slides a search field in from the right edge of the screen and back out when its button is
 * pressed. The static scrolling flag blocks a new slide while one runs, and onscreen picks the
 * direction; both, with outrolled, are static, so every instance shares them and Awake resets
 * them. Sliding in hides the top bar's back button and starts text editing at the end, while
 * sliding out shows the back button again at the start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class search_button : buttonswap {

	GameObject scrollsearch;
	GameObject bgAnchor;
	GameObject empty_button;

	public static bool scrolling;
	public static bool onscreen;

	tk2dSprite sprite;

	GameObject buttonToDeactivate;
	public bool setspritecolor = true;

	public static bool outrolled;

	void Awake()
	{
		// Reset here because static values outlive the scene that set them.
		scrolling = false;
		onscreen = false;
		outrolled = false;
		_Awake ();
		
		GameObject searchbutton_anchor = GameObject.Find ("searchbutton_anchor");
		scrollsearch = Helper.FindInChildren (searchbutton_anchor, "scrollsearch");
		bgAnchor = Helper.FindInChildren (searchbutton_anchor, "bgAnchor");
		empty_button = Helper.FindInChildren (searchbutton_anchor, "empty_button");
		buttonToDeactivate = Helper.FindInChildren (GameObject.Find ("topbar"), "back_button");
		
		GameObject tempobj = Helper.FindInChildren (searchbutton_anchor, "searchbutton");
		sprite = tempobj.GetComponent<tk2dSprite> ();
		if(setspritecolor)
		{
			sprite.color = Color.white;
		}
	}

	void OnLevelWasLoaded(int level)
	{
		// Make sure the current back button is always enabled when loading a new screen
		buttonToDeactivate.SetActive (true);
	}

	public override void ButtonPressed ()
	{
			
		if (!scrolling) {
			scrolling = true;
			if (onscreen == true) {
				StartCoroutine (ScrollOut ());
			} else {
				StartCoroutine (ScrollIn ());
			}
		}
		
		base.ButtonPressed ();
		
		
	}

	IEnumerator ScrollOut()
	{
		float value = 1f;
		buttonToDeactivate.SetActive (true);
		
		outrolled = false;
		
		Vector3 leftTop, rightBottom;
		// World x of the screen's left and right edges, used as end points of the slide.
		leftTop = Camera.main.ScreenToWorldPoint (Vector3.zero);
		rightBottom = Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width, Screen.height, 0));

		const float btnWidth = 0.222f;
		const float margin = 0.1f;
		float imgX1 = leftTop.x + btnWidth;
		float imgX2 = rightBottom.x - margin;
		// One full screen width past the right edge, the far end of empty_button's path: with
		// edges at -3 and 3 this is 9.
		float imgX3 = (rightBottom.x * 2) - leftTop.x;
		
		// value drops by 0.06 every 0.03 seconds and is clamped at 0, so the slide takes 17 steps,
		// about half a second.
		while (value > 0f) {
			
			value -= 0.06f;
			if (value < 0f) {
				value = 0f;
			}
			
			float lerper = StaticHelper.EaseInOutValue (1 - value);
			
			Vector3 vec = scrollsearch.transform.position;
			vec.x = StaticHelper.lerp (imgX1, rightBottom.x, lerper);
			scrollsearch.transform.position = vec;
			
			vec = bgAnchor.transform.position;
			vec.x = StaticHelper.lerp (leftTop.x, rightBottom.x, lerper);
			bgAnchor.transform.position = vec;
			
			vec = empty_button.transform.position;
			vec.x = StaticHelper.lerp (imgX2, imgX3, lerper);
			empty_button.transform.position = vec;
			
			if(setspritecolor)
			{
				// Fades the button sprite from black to white as value falls.
				sprite.color = new Color (1 - value, 1 - value, 1 - value);
			}
			
			yield return new WaitForSeconds(0.03f);
		}
		
		scrolling = false;
		onscreen = false;
	}

	IEnumerator ScrollIn()
	{


		GameObject mytextobj = this.gameObject.transform.parent.gameObject;
		mytextobj = Helper.FindInChildren(mytextobj, "text");
		ni_edittext edittext = mytextobj.GetComponent<ni_edittext>();
		
		outrolled = true;

		Vector3 leftTop, rightBottom;
		leftTop = Camera.main.ScreenToWorldPoint (Vector3.zero);
		rightBottom = Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width, Screen.height, 0));
		
		const float btnWidth = 0.222f;
		const float margin = 0.1f;
		float imgX1 = leftTop.x + btnWidth;
		float imgX2 = rightBottom.x - margin;
		float imgX3 = (rightBottom.x * 2) - leftTop.x;
		
		float value = 0f;
		
		while (value < 1f) {
			value += 0.06f;
			if (value > 1f) {
				value = 1f;
			}
			
			// Same formulas as ScrollOut, but value rises here, so 1 - value falls from 1 to 0 and
			// the positions run in reverse.
			float lerper = StaticHelper.EaseInOutValue (1 - value);

			Vector3 vec = scrollsearch.transform.position;
			vec.x = StaticHelper.lerp (imgX1, rightBottom.x, lerper);
			scrollsearch.transform.position = vec;
			
			vec = bgAnchor.transform.position;
			vec.x = StaticHelper.lerp (leftTop.x, rightBottom.x, lerper);
			bgAnchor.transform.position = vec;
			
			vec = empty_button.transform.position;
			vec.x = StaticHelper.lerp (imgX2, imgX3, lerper);
			empty_button.transform.position = vec;
			
			if(setspritecolor)
			{
				sprite.color = new Color (1 - value, 1 - value, 1 - value);
			}
			
			yield return new WaitForSeconds(0.03f);
		}
		
		buttonToDeactivate.SetActive (false);
		
		// Editing starts only after the slide ends and the back button is hidden.
		edittext.StartEditing ();
		
		scrolling = false;
		onscreen = true;
	}
}
