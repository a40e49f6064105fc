/*
 * Moves its object to y 10000 on wake unless the full screen compass is on.
 */
using UnityEngine;


public class game_targetmap_testmyarrow : MonoBehaviour
{
	void Awake()
	{
		if(!overallinterface.FullScreenCompass)
		{
			Vector3 pos = gameObject.transform.position;
			pos.y = 10000;
			gameObject.transform.position = pos;
		}
	}

	void Update ()
	{
	}

}
