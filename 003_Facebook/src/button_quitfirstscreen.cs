/*
 * Start-screen button whose press records a skip flag, so later wakes open the target scene at
 * once.
 */
using UnityEngine;

public class button_quitfirstscreen  : buttonswap{

	public string scenetojump;
	
	void Awake() {
		_Awake();
		overall=overallinterface.GetOver().GetComponent<overallinterface>();
		
		if (bufferme.HasKey("newfrontend_skipstartscreen") && overall!=null) {
			overall.OpenScene(scenetojump);
		}
		
	}
	
	// Update is called once per frame
	void Update () {
		_Update();
	}
	
	public override void ButtonPressed() {
		// Ignores presses while its renderer is seen by no camera.
		if (!this.gameObject.GetComponent<Renderer>().isVisible)return;
		
		base.ButtonPressed();
		
		bufferme.SetInt("newfrontend_skipstartscreen",1);
		overall.OpenScene(scenetojump);
	}
	
	
	

}
