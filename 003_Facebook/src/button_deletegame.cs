/*
 * Asks for confirmation with the current game's name quoted in a localized warning; only a yes
 * calls button_resetgame.ResetCurrentGame and then deletes the local download for
 * current_gamecode.
 */
using UnityEngine;

public class button_deletegame : buttonswap {
	
public override void ButtonPressed(){
		base.ButtonPressed();
		
		ConfirmInterface.ShowConfirm(localization.GetTextWithKey("WARNINGTITLE_DELETE",false),localization.GetTextWithKey("WARNINGTEXT_WISHTODELETE",false)+" '"+StaticHelper.GetGameDetailsString("Name",bufferme.GetString("current_gamecode"))+"' ?",new System.Action<bool> (DialogFinished));		
	}
	private void DialogFinished(bool result)
	{
		if(result){
			 button_resetgame.ResetCurrentGame();
			 trip_portal.DeleteDownloadGameToLocals(bufferme.GetString("current_gamecode"));
		}
	}
}
