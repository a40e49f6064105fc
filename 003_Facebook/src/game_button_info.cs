/*
 * Removes this button and the "infoscreen" object at once when no information data exists;
 * otherwise a press sets "showinfo" to 0.
 */
using UnityEngine;

public class game_button_info : buttonswap
{

	public bool RewardPopup;
    void Awake () 
	{
		_Awake();
		if(!overallinterface.InformationDataPresent(RewardPopup))
		{
			GameObject temp = GameObject.Find("infoscreen");
			if(temp != null)
			{
				DestroyImmediate(temp);
			}
			DestroyImmediate(this.gameObject);
		}
	}
	public override void ButtonPressed () 
	{
		base.ButtonPressed();

		bufferme.SetInt("showinfo",0);
	}
}
