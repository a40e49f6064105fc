/*
 * Keeps this object on the screen's bottom edge, re-placing it every frame unless
 * buttonswap.scrollingup is set.
 */
using UnityEngine;

// method for anchoring gameobjects with the South

public class adaptS : MonoBehaviour
{
   private Camera m_ViewCamera = null;
   public bool alsoCenterX = true;

   private void ResetPosition()
   {
      // Integer division: a 1081-pixel-wide screen gives x = 540.
      Vector3 screenPos = new Vector3(Screen.width/2, 0, 0);

      Vector3 worldPos = m_ViewCamera.ScreenToWorldPoint(screenPos);

      Vector3 pos = gameObject.transform.position;
      pos.y = worldPos.y;
      // When false, the object's own x is kept and only its height follows the edge; z is never
      // changed.
      if (alsoCenterX)
          pos.x = worldPos.x;
		
      gameObject.transform.position = pos;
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
