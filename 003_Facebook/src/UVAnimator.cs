/*
 * Scrolls the renderer's main texture offset each frame by USpeed and VSpeed units per second.
 */
using UnityEngine;

public class UVAnimator : MonoBehaviour {

	public float USpeed = 0.0f;
	public float VSpeed = 0.0f;

	/*
	 * Use this for initialization
	 */
	void Start () 
	{
		
	}
	
	/*
	 * Update is called once per frame
	 */
	void Update () 
	{
		Vector2 newOffset = GetComponent<Renderer>().material.mainTextureOffset + new Vector2(USpeed * Time.deltaTime, 
																							  VSpeed * Time.deltaTime);
		
		// Float % keeps each offset below one in magnitude, and negative offsets stay negative.
		newOffset.x = newOffset.x % 1.0f;
		newOffset.y = newOffset.y % 1.0f;
		
		GetComponent<Renderer>().material.mainTextureOffset = newOffset;
	}
}
