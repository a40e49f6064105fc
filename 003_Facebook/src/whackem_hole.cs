/*
 * Component on a spawn hole, with one public flag, isBeingUsed, that starts false.
 */
using UnityEngine;

public class whackem_hole : MonoBehaviour {
	public bool isBeingUsed = false;
}
