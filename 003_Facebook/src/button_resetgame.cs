/*
 * Reset button for the current game. A press asks for confirmation only when the game's game.sav
 * file exists. Confirming deletes the save files and the game's preference keys and resets the
 * player's unique id. It then asks GameDetailsManager to refresh the game's status.
 */
using UnityEngine;
using System.IO;

public class button_resetgame : buttonswap{
	
	
	void Awake() {
		_Awake();
	}
	
	public override void ButtonPressed() {
		base.ButtonPressed();
		
		string gamecode = bufferme.GetString("current_gamecode");
		
		if (System.IO.File.Exists(Application.persistentDataPath+"/"+gamecode+"/game.sav"))
		{
			ConfirmInterface.ShowConfirm(localization.GetTextWithKey("WARNINGTITLE_RESET"), localization.GetTextWithKey("WARNINGTEXT_WISHTORESET") + " '" + StaticHelper.GetGameDetailsString("Name", bufferme.GetString("current_gamecode")) + "' ?", this.DialogFinished);
		}
		
	}
	
	/// <summary>
	/// Static, so it can run without a button; it takes the game code from current_gamecode,
	/// deletes both save files and clears the game's keys.
	/// </summary>
	public static void ResetCurrentGame(){
	
		string gamecode =  bufferme.GetString("current_gamecode");
		File.Delete(Application.persistentDataPath + "/" + gamecode + "/game.sav");
		File.Delete(Application.persistentDataPath + "/" + gamecode + "/typeSafeSave.xml");
		
		bufferme.DeleteKey("entermail_launched"+gamecode);
		GameSaver.DeleteSave();
		bufferme.DeleteKey("finished_"+gamecode);
		bufferme.DeleteKey("score_"+gamecode);
		bufferme.DeleteKey("oldscore_"+gamecode);
		bufferme.DeleteKey("EOGSCORE_"+gamecode);
		bufferme.DeleteKey(gamecode+"_redeemed");
		bufferme.DeleteKey("entermail_launched"+gamecode);
		int tickit = bufferme.GetInt(gamecode+"pressdhintvalue2",0);
		
		
		// Per-challenge keys are cleared for indexes 0 to 79, such as C_5<code>_redeemed and
		// 5TiGT_<code>.
		for (int c=0;c<80;c++) {
		
		
			
			bufferme.DeleteKey("C_"+c+gamecode+"_redeemed");
			bufferme.DeleteKey(""+c+"TiGT_"+bufferme.GetString("current_gamecode"));
			bufferme.DeleteKey(""+c+"TiGS_"+bufferme.GetString("current_gamecode"));
			bufferme.DeleteKey(""+c+"TiGA_"+bufferme.GetString("current_gamecode"));
			bufferme.DeleteKey(""+c+"TiGTO_"+bufferme.GetString("current_gamecode"));
			bufferme.DeleteKey(""+c+"TiGDO_"+bufferme.GetString("current_gamecode"));
			bufferme.DeleteKey(""+c+"TiGRM_"+bufferme.GetString("current_gamecode"));
		
			
		}
		
		bufferme.DeleteKey("TiGT_"+bufferme.GetString("current_gamecode"));
		bufferme.DeleteKey("TiGS_"+bufferme.GetString("current_gamecode"));
		bufferme.DeleteKey("TiGA_"+bufferme.GetString("current_gamecode"));
		bufferme.DeleteKey("TiGTO_"+bufferme.GetString("current_gamecode"));
		bufferme.DeleteKey("TiGDO_"+bufferme.GetString("current_gamecode"));
		bufferme.DeleteKey("TiGRM_"+bufferme.GetString("current_gamecode"));		
		
		
		bufferme.DeleteKey(bufferme.GetString("current_gamecode")+"_redeemed");
		bufferme.DeleteKey(bufferme.GetString("current_gamecode")+"pressdhintvalue2");
		
		bufferme.Save();
	
	}
	
	void DialogFinished(bool result){
		if (result){
			playerstats.ResetUniqueId();
		 ResetCurrentGame();
			
			
		 // The status refresh runs only when a GameListScriptHolder object is in the scene.
		 GameObject GLGSY=GameObject.Find("GameListScriptHolder");
			if (GLGSY!=null) {
			

				GLGSY.GetComponent<GameDetailsManager>().GetGameStatus(bufferme.GetString("current_gamecode"));
			}
		

		}
	}
}
