/*
 * Holds an item's ID and the sprite that pictures it.
 */
using UnityEngine;

public class ADS_FindItemInVideo_ToSearchItem : MonoBehaviour {


	public int ID;

	public Sprite image;

}
