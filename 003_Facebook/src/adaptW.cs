/*
 * Keeps this object at the middle of the screen's left edge, recomputed every frame unless
 * buttonswap.scrollingup is set.
 */
using UnityEngine;

// method for anchoring gameobjects with the West

public class adaptW : MonoBehaviour
{
   private Camera m_ViewCamera = null;
	
   private void ResetPosition()
   {
      // Height is halved with integer division, so an odd 1921-pixel height gives y = 960.
      Vector3 screenPos = new Vector3(0, Screen.height/2, 0);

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
