/*
 * Each frame shifts this object vertically by how far the panel's world y has moved since Start,
 * keeping x and z. Example: a panel that moves from 100 to 130 moves this object up 30.
 */
using UnityEngine;

public class followUIVertically : MonoBehaviour {

	public Transform panel;
	private Transform thisrect;
	private float delta;
	private float startingvalue;
	private float thisstartingvalue;

	// Use this for initialization
	void Start () {
		startingvalue = panel.position.y;
		thisrect = GetComponent<Transform> ();
		thisstartingvalue = thisrect.position.y;
	}
	
	// Update is called once per frame
	void Update () {
		delta = panel.position.y - startingvalue;
		thisrect.position = new Vector3(thisrect.position.x, thisstartingvalue + delta, thisrect.position.z);
	}
}
