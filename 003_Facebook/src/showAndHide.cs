using UnityEngine;



public class showAndHide : MonoBehaviour {

	public int timer;
	public int Seconds = 3;

	void Awake()
	{
		timer = 0;
	}

	void Start () {
		timer = 0;
	}
	
	void Update () {
		timer++;
		if(timer >= Seconds*60)
		{
			gameObject.SetActive (false);
		}
	}
}
