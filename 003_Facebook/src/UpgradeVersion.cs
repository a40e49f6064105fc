/*
 * Component whose Awake is empty, so attaching it has no effect.
 */
using UnityEngine;

public class UpgradeVersion : MonoBehaviour {

    private GameObject gradientbg;

    private void Awake()
    {
       
    }


}
