/*
 * Each frame, sizes the bar to timerpercentage times 800 units of width, then colours it. Above
 * 0.3 it uses the primary theme colour, from 0.15 up to 0.3 orange, and below 0.15 red. The parent
 * image gets the tertiary theme colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class timerbar : MonoBehaviour {
	public static float timerpercentage = 1.0f;
	RectTransform trns;
	Image img;
	Image behind;
	
	// Use this for initialization
	void Awake()
	{
		 img = gameObject.GetComponent<Image>();
		 trns = gameObject.GetComponent<RectTransform>();
		 behind = gameObject.transform.parent.GetComponent<Image>();
	}
	
	void SetBarSize(float percentage)
	{
		// For example, 0.5 gives a width of 400 and an anchored x of 200, half the width.
		percentage *= 800.0f;
		
		trns.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (int)percentage);
		trns.anchoredPosition = new Vector2(((int)percentage)/2, trns.anchoredPosition.y);
	}
	
	// Update is called once per frame
	void Update()
	{
		SetBarSize(timerpercentage);
		
		// The clamp comes after SetBarSize, so the clamped value is drawn from the next frame on.
		if(timerpercentage < 0f) timerpercentage = 0f;

		if(timerpercentage < 0.3f)
		{
			if(timerpercentage < 0.15f)
			{
				img.color = new Color(222.0f/255.0f, 26.0f/255.0f, 26.0f/255.0f, 1.0f);
			}
			else
			{
				img.color = new Color(251.0f/255.0f, 139.0f/255.0f, 36/255.0f, 1.0f);
			}
		}
		else
		{
			img.color = BrandData.GetThemeColor("primary");
		}

		behind.color = BrandData.GetThemeColor("tertiary");
	}
}
