/*
 * Deactivates its own object on wake; Update does nothing.
 */
using UnityEngine;

public class game_treasurehint_popup : MonoBehaviour
{
	void Awake()
	{
		gameObject.SetActive(false);
	}

	void Update ()
	{
	}
}
