/*
 * After base handling, starts a purchase through Unibill_Taltano.BuyItem for
 * game_loader.TiersPrice cast to int.
 */
using UnityEngine;

public class button_buygame : buttonswap {
	public button_buygame  () {
		
	}
	void Awake(){
		base._Awake();
	}
	
	public override void ButtonPressed(){
		 
		base.ButtonPressed();
		if(Unibill_Taltano.BuyItem((int) game_loader.TiersPrice)){
				
			}
	}
}
