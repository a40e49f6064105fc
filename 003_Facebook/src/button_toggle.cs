/*
 * One option in a single-choice toggle group. Its number comes from its object name: "toggle3"
 * gives 3, and a name that doesn't parse gives 0. A press writes it to the parent's
 * selectedtoggle.
 */
using UnityEngine;

public class button_toggle : buttonswap{
	toggle myparent;
	int myid;
	void Awake() {
		_Awake();
		
		GameObject MyParent=this.gameObject.transform.parent.gameObject;
		myparent=MyParent.GetComponent<toggle>();
		
		string mymapcode=this.gameObject.name.Replace("toggle","");
		int.TryParse(mymapcode,out myid);
		
	}

	
	void Start() {
		this.MyScaler=this.gameObject.transform.localScale;
		}
	
	public override void ButtonPressed() {
		base.ButtonPressed();
		
		this.myparent.selectedtoggle=myid;
	}
	

}
