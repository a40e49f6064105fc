/*
 * Forces portrait orientation and loops forever. It turns this object's local z angle from 90 to
 * 360 in steps of 2, one step every 0.03 s, which is 135 steps. It then shakes the parent sideways
 * for 50 steps around its starting position, restores the position and angle, and repeats.
 */
using UnityEngine;
using System.Collections;

public class timer_eotAnimation : MonoBehaviour 
{
	GameObject father;

	void Awake()
	{
		Screen.orientation = ScreenOrientation.Portrait;
	}
	
	IEnumerator Start()
	{
		father = gameObject.transform.parent.gameObject;
		Vector3 angl = gameObject.transform.localEulerAngles;
		angl.z = 90;
		gameObject.transform.localEulerAngles = angl;
		
		while(true)
		{
			while(angl.z < 360)
			{
				angl.z = angl.z+2;
				gameObject.transform.localEulerAngles = angl;
				yield return new WaitForSeconds(0.03f);
			}

			Vector3 initpos = father.transform.position;
			float speed = 80.0f;  // how fast it shakes
			
			for(int i=0; i<50; i++)
			{
				// The sine of Time.time times 80 moves the parent up to one unit either side along
				// x.
				Vector3 vec = new Vector3(initpos.x + Mathf.Sin(Time.time * speed), initpos.y, initpos.z);
				father.transform.position = vec;
				
				yield return new WaitForSeconds(0.03f);
			}

			father.transform.position = initpos;
			angl.z = 90;
			gameObject.transform.localEulerAngles = angl;
		}
	}
}
