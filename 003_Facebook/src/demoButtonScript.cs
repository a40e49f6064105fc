/*
 * Start links to game_targetmap, or otherwise to settitle's game_target_ebeacon, and shows the
 * button only when ScoresHelper.DemoButtonShown allows it. A press sets launchfader on whichever
 * was found, and AutomaticallySkip presses at once.
 */
using UnityEngine;

public class demoButtonScript : MonoBehaviour {

	public GameObject button;
	game_targetmap tmap;
	game_target_ebeacon emap;
	public bool AutomaticallySkip;

	// Use this for initialization
	void Start () {
		if(GameObject.Find("game_targetmap")!=null)
			tmap=GameObject.Find("game_targetmap").GetComponent<game_targetmap>();
		else
			emap=GameObject.Find("settitle").GetComponent<game_target_ebeacon>();

		// If no button is assigned, this object is used as the button.
		if(this.button==null)
			this.button=this.gameObject;
		if(ScoresHelper.DemoButtonShown())
		{
			this.button.SetActive(true);}
		else
		{
			this.button.SetActive(false);
		}
		if(AutomaticallySkip)
		{
			OnDemoButtonPressed();
		}
	}
	public void OnDemoButtonPressed()
	{
		if(tmap!=null)
			tmap.launchfader=true;
		else
			emap.launchfader=true;
	}
}
