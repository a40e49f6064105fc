/*
 * Shows a calibration notice only until Deactivate is first called; after that, the shared static
 * flag hides the notice as soon as it wakes.
 */
using UnityEngine;

public class calibrationScript : MonoBehaviour {

	void Awake ()
	{
		if( StaticHelper.staticCalibrationMessageShowned ) {
			Deactivate();
		}
	}


	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void Deactivate()
	{
		StaticHelper.staticCalibrationMessageShowned = true;
		gameObject.SetActive( false );
	}
}
