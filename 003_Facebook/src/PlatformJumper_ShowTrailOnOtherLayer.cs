/*
 * Applies sortingOrder to the assigned trail at start, which sets its draw order among sprites.
 */
using UnityEngine;

public class PlatformJumper_ShowTrailOnOtherLayer : MonoBehaviour {

    public TrailRenderer trail;
    public int sortingOrder = 40;
	// Use this for initialization
	void Start () {
        trail.sortingOrder = sortingOrder;
	
	}

    
}
