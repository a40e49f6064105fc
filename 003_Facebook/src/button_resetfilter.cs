using UnityEngine;
using System;

public class button_resetfilter : buttonswap {

	public override void ButtonPressed () // When overriding functions we need to include "public" as a keyword
	{
		base.ButtonPressed ();

		bufferme.SetString ("filter_text", String.Empty);
		bufferme.SetInt ("filter_text_forcereset", 1);
		bufferme.SetInt ("filter_text_forcerefresh", 1);
	}

}
