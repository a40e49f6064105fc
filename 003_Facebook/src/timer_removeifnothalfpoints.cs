using UnityEngine;

public class timer_removeifnothalfpoints : MonoBehaviour {
	
	// Use this for initialization
	void Awake()
	{
		Destroy(gameObject);
	}
}
