/*
 * Calls the beacon server's Init and then Transmit once when the component starts.
 */
using UnityEngine;

public class iBeaconServerExample : MonoBehaviour
{
		// Use this for initialization
		void Start ()
		{
				iBeaconServer.Init ();
				iBeaconServer.Transmit ();
		}
	
		// Update is called once per frame
		void Update ()
		{
	
		}
}
