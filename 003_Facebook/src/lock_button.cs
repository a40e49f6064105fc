/*
 * Tints the lock's child parts from the theme. When pressed, it spawns the ShareToUnlock popup
 * from Resources and attaches it to the interface root. That popup destroys this lock once a share
 * is posted.
 */
using UnityEngine;

public class lock_button : MonoBehaviour {
	string[] colorallpanels = { "lockborder","primary",
		"lockicon"	,"primary",
		"lockbg","secondary"};
	// Use this for initialization
	void Awake () {
		Helper.ColorMyChildren (colorallpanels, this.gameObject);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void LockButtonPressed(){
		GameObject newThing = Instantiate(Resources.Load("Scene_Parts/rewards/ShareToUnlock", typeof(GameObject))) as GameObject;
		newThing.name = newThing.name.Replace("(Clone)", string.Empty);
		newThing.transform.SetParent(this.gameObject.transform);
		newThing.transform.SetParent(overallinterface.GetRootAttach().transform);
	}
}
