/*
 * On start, places num - 1 copies of original under the same parent, stepping by the offset from
 * original to second. Copy i sits at original + i × offset, so num = 10 gives a row of ten
 * objects, counting the original.
 */
using System;
using UnityEngine;

public class Repeater : MonoBehaviour
{
	public GameObject original;

	public GameObject second;

	public int num = 10;

	private void Start()
	{
		Vector3 vector = this.original.transform.position;
		Vector3 a = this.second.transform.position - vector;
		for (int i = 1; i < this.num; i++)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.original);
			gameObject.transform.position = vector + a * (float)i;
			gameObject.transform.SetParent(this.original.transform.parent);
		}
	}
}
