/*
 * Pins this object to the screen's top-right corner, or the top-left when nw is true, through the
 * camera on the object named Camera2D, and repeats every frame unless buttonswap.scrollingup is
 * set.
 */
using UnityEngine;

// method for anchoring gameobjects with the NorthEast, or the NorthWest when nw is set

public class adaptNW_360camera : MonoBehaviour
{
   private Camera m_ViewCamera = null;
   /// <summary>
   /// Read on every placement, so changing it switches corners on the next frame.
   /// </summary>
   public bool nw = false;
   private void ResetPosition()
   {
      Vector3 screenPos = new Vector3(Screen.width, Screen.height, 0);
      if (nw)
          screenPos = new Vector3(0, Screen.height, 0);

      Vector3 worldPos = m_ViewCamera.ScreenToWorldPoint(screenPos);
		
      worldPos.z = gameObject.transform.position.z;
		
      gameObject.transform.position = worldPos;
   }

   private void Awake()
   {

      m_ViewCamera = GameObject.Find("Camera2D").GetComponent<Camera>();

		ResetPosition();
   }

   private void Update()
   {
       if (!buttonswap.scrollingup) {
           ResetPosition();
       }

   }
}
