/*
 * Opens the hint page for the hint whose number comes from the parent object's name. Before that
 * it stops the treasure menu's dance and blink, stores the number in StaticHelper.HintNumber and
 * reads the matching hint text.
 */
using System;
using UnityEngine;
using System.Xml;

public class game_button_treasurehint : buttonswap {
	

	void Awake () {
		_Awake();
		
		overall = overallinterface.GetOver().GetComponent<overallinterface>();
		
	}
	
	void OnDestroy() {
	
	}
	
	public override void ButtonPressed()
	{
		if (GameObject.Find ("game_treasuremenu") != null) {
			GameObject.Find ("game_treasuremenu").GetComponent<game_treasuremenu> ().StopDance ();
			GameObject.Find ("game_treasuremenu").GetComponent<game_treasuremenu> ().blink =false;
		}
		
		base.ButtonPressed();
		
		// A parent named Hint3 gives 3. A name without a number makes TryParse fail and leaves 0.
		string buttonnumber = gameObject.transform.parent.gameObject.name.Replace("Hint", string.Empty);
		int transferback = 0;
		int.TryParse(buttonnumber, out transferback);
		StaticHelper.HintNumber = transferback;

		XmlNodeList alllanglist = overallinterface.treasurenode.SelectNodes("Hints");
		
		// The number is used as a zero-based index into the Hints nodes, so Hint3 reads the fourth
		// node.
		XmlNode getlanguage = alllanglist[transferback];
		
		
		string hinttext = overallinterface.GetMyInnerTextFromRootNode("HintText", getlanguage);
		
		
		// Folder names are one-based, so Hint3 maps to the TreasureHints/TreasureHint4 folder.
		transferback += 1;
		
		
		
		string foldername = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/" + overallinterface.currentgamechallengedir + "/Treasure/" + "TreasureHints/" + "TreasureHint" + transferback;
		string imagedir = foldername + "/" + "TreasureHintImage.png";
		
		overall.OpenScene("HintPage");
	}
}
