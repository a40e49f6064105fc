/*
 * Shows the fullinterface child of the overall interface again, hides validatethisobject, and
 * opens game_storyboard at the saved page plus one, so a saved 2 opens page 3.
 */
using UnityEngine;

public class button_backtostoryboard : MonoBehaviour {
	public GameObject validatethisobject;
	GameObject check;
	void Awake(){
		if(overallinterface.EarlReject()){
			return;
		}
		check=overallinterface.GetOver();
		check=Helper.FindInChildren(check,"fullinterface");
	}

	public void ButtonPressed () {
		check.SetActive(true);
		validatethisobject.SetActive(false);
		bufferme.SetInt("current_storyboard_page",bufferme.GetInt("AR_SBPage_Save_current_storyboard_page")+1);
		overallinterface overall=overallinterface.GetOver().GetComponent<overallinterface>();
		overall.OpenScene("game_storyboard");

	}
}
