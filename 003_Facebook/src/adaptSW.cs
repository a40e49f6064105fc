/*
 * Keeps this object at the world point under the screen's bottom-left corner, recomputed every
 * frame unless buttonswap.scrollingup is set.
 */
using UnityEngine;

// method for anchoring gameobjects with the SouthWest

public class adaptSW : MonoBehaviour
{
   private Camera m_ViewCamera = null;
	
   private void ResetPosition()
   {
      // The bottom-left pixel is the screen origin, so this point does not depend on screen size.
      Vector3 screenPos = new Vector3(0, 0, 0);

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
