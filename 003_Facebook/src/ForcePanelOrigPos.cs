/*
 * Pins the target to its starting world position, with y forced to 0, every frame.
 */
using UnityEngine;

public class ForcePanelOrigPos : MonoBehaviour {
	public RectTransform targetTrans;
	
	Vector3 origPos;
	
	void Start () {	
		origPos = targetTrans.position;
		origPos.y = 0;
	}

	void Update () {
		targetTrans.position = origPos;
	}

}
