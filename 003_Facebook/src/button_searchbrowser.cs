/*
 * After base handling, shows the submenu child found under this object.
 */
using UnityEngine;

public class button_searchbrowser : buttonswap {

	public override void ButtonPressed(){
		base.ButtonPressed();
	 GameObject gotag=Helper.FindInChildren(base.gameObject,"submenu");
		gotag.SetActive(true);
		}
	
	
}
