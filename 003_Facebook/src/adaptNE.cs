/*
 * Unless buttonswap.scrollingup is set, moves this object every frame to the world point under the
 * screen's top-right corner, as seen by the Main Camera.
 */
using UnityEngine;

// method for anchoring gameobjects with the NorthEast

public class adaptNE : MonoBehaviour
{
   private Camera m_ViewCamera = null;
	
   private void ResetPosition()
   {
      Vector3 screenPos = new Vector3(Screen.width, Screen.height, 0);

      Vector3 worldPos = m_ViewCamera.ScreenToWorldPoint(screenPos);
		
      // Keeps the object's own depth, so only x and y follow the corner.
      worldPos.z = gameObject.transform.position.z;
		
      gameObject.transform.position = worldPos;
   }

   private void Awake()
   {

      m_ViewCamera = GameObject.Find("Main Camera").GetComponent<Camera>();

	  ResetPosition();
   }

   private void Update()
   {
       if (!buttonswap.scrollingup) {
           ResetPosition();
       }

   }
}
