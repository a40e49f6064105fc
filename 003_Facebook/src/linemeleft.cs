using UnityEngine;

public class linemeleft : MonoBehaviour {

	private Camera m_ViewCamera; 
	
	void Awake()
	{
		// Defaut cached references
		m_ViewCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
		
		ResetPosition();
	}


	void ResetPosition()
	{
		// Screen position bottom-left
		Vector3 screenPosition = new Vector3(0,0); 
		// World position of screenPosition
		Vector3 worldPosition = m_ViewCamera.ScreenToWorldPoint(screenPosition);
		
		
		
		// Calculate necessary local position to match desired world position
		worldPosition.y = this.gameObject.transform.position.y;
		worldPosition.z = this.gameObject.transform.position.z;
		
		// Update local transform
		this.gameObject.transform.position = worldPosition;
	}
	
	// Update is called once per frame
	void Update () {
		ResetPosition ();
	}
}
