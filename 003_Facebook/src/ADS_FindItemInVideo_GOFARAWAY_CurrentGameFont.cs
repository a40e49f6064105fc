/*
 * At Start, moves the object named currentgamefont far away on every axis; Find must locate that
 * object.
 */
using UnityEngine;

public class ADS_FindItemInVideo_GOFARAWAY_CurrentGameFont : MonoBehaviour {

	// Use this for initialization
	void Start () {
        GameObject wall = GameObject.Find("currentgamefont");
        wall.transform.position = new Vector3(100000F, 100000F, 100000F);
    }
}
