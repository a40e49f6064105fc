/*
 * Opens the brand's terms page in the system browser, falling back to a default disclaimer page
 * when none is set.
 */
using UnityEngine;

public class button_goto_webpage : buttonswap
{
	public string webpage = "http://www.taltano.com/";

	private void Awake()
	{
		// An empty brand value picks the fallback page; anything else is used as the address as
		// given.
		if (BrandData.Termsandconditions == string.Empty)
		{
			this.webpage = "http://www.taltano.com/disclaimer/";
		}
		else
		{
			this.webpage = BrandData.Termsandconditions;
		}
	}

	private void Update()
	{
		this.ButtonCamera();
		this._Update();
	}

	public override void ButtonPressed()
	{
		base.ButtonPressed();
		Application.OpenURL(this.webpage);
	}
}
