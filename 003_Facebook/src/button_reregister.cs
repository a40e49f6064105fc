/*
 * Button that calls login_sequence.TryRegister again on each press.
 */
using UnityEngine;
public class button_reregister : buttonswap{
	
	
	public override void ButtonPressed() {
		base.ButtonPressed();
			login_sequence.TryRegister();
	}
}
