/*
 * Moves this object to the world point under the screen's bottom-right corner on Awake, and every
 * frame while buttonswap.scrollingup is false.
 */
using UnityEngine;

// method for anchoring gameobjects with the SouthEast

public class adaptSE : MonoBehaviour
{
   private Camera m_ViewCamera = null;
	
   private void ResetPosition()
   {
      // Screen pixel coordinates start at the bottom-left, so y = 0 is the bottom edge.
      Vector3 screenPos = new Vector3(Screen.width, 0, 0);

      Vector3 worldPos = m_ViewCamera.ScreenToWorldPoint(screenPos);
		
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
