/*
 * Hidden tap counter: the panel shows with placeholder text on the fifth press and hides on the
 * eighth, which resets the count to zero so the cycle repeats.
 */
using UnityEngine;
using UnityEngine.UI;

public class beacon_info : MonoBehaviour {

private int presses;
public GameObject beaconInfoPanel;
public Text text;

void Start () {
	    beaconInfoPanel.SetActive(false);
	}
	
	void Update () {
	
	}

	public void OnHiddenButtonPressed () {

		if(presses > 6) {
			presses=-1;
			beaconInfoPanel.SetActive(false);
		}
		if(presses==4) {
			beaconInfoPanel.SetActive(true);
			text.text="test text";
		}

		presses++;
	}
}
