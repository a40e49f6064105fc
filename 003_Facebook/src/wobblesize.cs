/*
 * Pulses the x and y scale each frame with a sine wave, dividing out the previous multiplier first
 * so scaling never compounds.
 */
using UnityEngine;

public class wobblesize : MonoBehaviour {
float value = 0;
float startscale;
float lastkeptvalue = 1f;
	// Use this for initialization
	void Awake () {
startscale = gameObject.transform.localScale.x;
	}
	
	// Update is called once per frame
	void Update () {

		Vector3 locscale = gameObject.transform.localScale;

		locscale.x = locscale.x / lastkeptvalue;
		locscale.y = locscale.y / lastkeptvalue;

		value += 0.1f;
	    // Ranges from startscale*9.625 to startscale*14.625, with one cycle taking about 63
	    // frames.
	    float range = startscale * (Mathf.Sin(value)*2.5f + 12.125f);


		locscale.x *=range;
		locscale.y *=range;

		lastkeptvalue = range;		
		gameObject.transform.localScale = locscale;


		
	}
}
