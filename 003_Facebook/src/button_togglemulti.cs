/*
 * One option in a multi-choice toggle group whose parent keeps a bitmask; the number in the object
 * name picks a bit.
 */
using UnityEngine;

public class button_togglemulti : buttonswap{
	togglemulti myparent;
	int myid;
	void Awake() {
		_Awake();
		
		GameObject MyParent=this.gameObject.transform.parent.gameObject;
		myparent=MyParent.GetComponent<togglemulti>();
		
		string mymapcode=this.gameObject.name.Replace("toggle","");
		int.TryParse(mymapcode,out myid);
		
	}

	
	void Start() {
		this.MyScaler=this.gameObject.transform.localScale;
		}
	
	public override void ButtonPressed() {
		base.ButtonPressed();
		
		// Pressing toggle2 flips bit value 4: a mask of 5 becomes 1, and pressing again restores
		// 5.
		int testit=1<<this.myid;
		this.myparent.selectedtoggle=this.myparent.selectedtoggle^testit;
	}
	

}
