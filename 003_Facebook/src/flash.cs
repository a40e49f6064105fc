using UnityEngine;

public class flash : MonoBehaviour {
	int i=0;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		i++;
		if(i>10)
		{
			GetComponent<Renderer>().enabled=false;
		}
		else
		{
			GetComponent<Renderer>().enabled=true;	
		}
		if(i>20)
		{
			i=0;
		}
	}
}
