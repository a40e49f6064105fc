/*
 * Places this object at the world point under the screen's top-left corner on Awake, then again
 * every frame while buttonswap.scrollingup is false.
 */
using UnityEngine;

// method for anchoring gameobjects with the NorthWest

public class adaptNW : MonoBehaviour
{
   private Camera m_ViewCamera = null;
	
   private void ResetPosition()
   {
      Vector3 screenPos = new Vector3(0, Screen.height, 0);

      Vector3 worldPos = m_ViewCamera.ScreenToWorldPoint(screenPos);
		
      worldPos.z = gameObject.transform.position.z;
		
      gameObject.transform.position = worldPos;
   }

   private void Awake()
   {

      GameObject o = GameObject.Find("Main Camera");
      // Without an object named Main Camera, the camera stays null and the first placement is
      // skipped.
      if (o == null)
          return;
      m_ViewCamera = o.GetComponent<Camera>();

		ResetPosition();
   }

   private void Update()
   {
       if (!buttonswap.scrollingup) {
           ResetPosition();
       }

   }
}
