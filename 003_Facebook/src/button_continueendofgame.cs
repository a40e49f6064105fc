/*
 * After base handling, stores 1 under the ContinueGame key.
 */
using UnityEngine;

public class button_continueendofgame : buttonswap {
	public button_continueendofgame () {
	}


public override void ButtonPressed(){
		base.ButtonPressed();
		bufferme.SetInt("ContinueGame",1);
	}

}
