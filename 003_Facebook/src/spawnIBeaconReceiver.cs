/*
 * On wake, loads the IBeaconReceiver prefab from Resources, instantiates it and parents it beside
 * this object under the same parent.
 */
using UnityEngine;

public class spawnIBeaconReceiver : MonoBehaviour
{
	private GameObject newobj;
	overallinterface overall;

	void Awake ()
    {
		overall = overallinterface.GetOver().GetComponent<overallinterface>();
		
		Object res = Resources.Load("IBeaconReceiver");
		newobj = Instantiate(res as GameObject);
		newobj.transform.SetParent(gameObject.transform.parent);
	}

	void Update ()
	{
	}
}
