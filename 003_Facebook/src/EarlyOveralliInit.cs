/*
 * Calls overallinterface.FillInChallengeNodeFromChallengeNr with -1 in Awake, before any Start
 * runs.
 */
using UnityEngine;

public class EarlyOveralliInit : MonoBehaviour {
	// Use this for initialization
	void Awake () {
		overallinterface.FillInChallengeNodeFromChallengeNr(-1);
    }
    
    // Update is called once per frame
    void Update () {    
    }
}
