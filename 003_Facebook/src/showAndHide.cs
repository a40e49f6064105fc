/*
 * Hides the object Seconds seconds after each enable; timer and limit are both scaled by 60.
 */
using UnityEngine;



public class showAndHide : MonoBehaviour {

	public float timer;
	public int Seconds = 3;

	void Awake()
	{
		timer = 0;
	}

	void Start () {
		timer = 0;
	}

	void OnEnable () {
		timer = 0;
	}
	
	void Update () {
		timer += Time.deltaTime * 60;
		if(timer >= Seconds*60)
		{
			gameObject.SetActive (false);
		}
	}
}
