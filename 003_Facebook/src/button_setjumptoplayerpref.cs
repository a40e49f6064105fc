/*
 * Button whose press sets the jumpplayerpref key to 1.
 */
using UnityEngine;

public class button_setjumptoplayerpref : buttonswap{
	
	
	public override void ButtonPressed() {
		base.ButtonPressed();
		
		bufferme.SetInt("jumpplayerpref", 1);
		
	}
	
	
}
