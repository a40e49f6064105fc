/*
 * Lets the player drag the scrollplane child left and right with momentum. A press on this
 * object's collider starts a drag and sets game_storyboard_scrollin.scrolloverrid. Update then
 * moves the plane by each frame's pointer delta, clamped to a local x between startval − maxyval
 * and startval. After release it keeps gliding on the last delta as decaying inertia. The pressed
 * flag, plane and limits are static, so all instances share them.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class game_scrollinfoimages : MonoBehaviour
{
  public static bool wasIpressed;
  private Vector3 startpos;
  private Camera m_ViewCamera;
  public static float startval;
  public static float maxyval = 5f;
  private float inertie;
  private bool icanmove;
  public static GameObject textscrollfather;
  private bool gettextheight;

  private void Awake()
  {
    this.m_ViewCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
    game_scrollinfoimages.textscrollfather = Helper.FindInChildren(this.gameObject, "scrollplane");
    // startval is the plane's starting local x and also the rightmost allowed position; with
    // maxyval 5 the plane can move at most 5 units left of it.
    game_scrollinfoimages.startval = game_scrollinfoimages.textscrollfather.transform.localPosition.x;
  }

  private void Update()
  {
    RaycastHit raycastHit;
    Ray ray = this.m_ViewCamera.ScreenPointToRay(Input.mousePosition);
    // Only a press that hits this object's collider starts a drag, and it clears any inertia left
    // over.
    if (this.gameObject.GetComponent<Collider>().Raycast(ray, out raycastHit, 1E+08f) && Input.GetMouseButtonDown(0))
    {
      game_scrollinfoimages.wasIpressed = true;
      this.startpos = this.m_ViewCamera.ScreenToWorldPoint(Input.mousePosition);
      this.inertie = 0.0f;
      this.icanmove = false;
      game_storyboard_scrollin.scrolloverrid = true;
    }
    if (game_scrollinfoimages.wasIpressed)
    {
      Vector3 vector3 = this.m_ViewCamera.ScreenToWorldPoint(Input.mousePosition);
      float num = vector3.x - this.startpos.x;
      // Movement begins once the pointer has moved more than 0.022 world units in x; the last
      // delta becomes the inertia.
      if ((double) Mathf.Abs(num) > 0.0219999998807907)
        this.icanmove = true;
      if (this.icanmove)
      {
        this.startpos = vector3;
        vector3 = game_scrollinfoimages.textscrollfather.transform.position;
        vector3.x += num;
        this.inertie = num;
        game_scrollinfoimages.textscrollfather.transform.position = vector3;
        vector3 = game_scrollinfoimages.textscrollfather.transform.localPosition;
        if ((double) vector3.x > (double) game_scrollinfoimages.startval)
          vector3.x = game_scrollinfoimages.startval;
        if ((double) vector3.x < (double) game_scrollinfoimages.startval - (double) game_scrollinfoimages.maxyval)
          vector3.x = game_scrollinfoimages.startval - game_scrollinfoimages.maxyval;
        game_scrollinfoimages.textscrollfather.transform.localPosition = vector3;
      }
    }
    else
    {
      if ((double) this.inertie != 0.0)
      {
        // Inertia is capped at ±0.3 per frame and multiplied by 0.91 each frame until it falls
        // under 0.01; starting from 0.3 that takes about 37 frames.
        if ((double) this.inertie > 0.300000011920929)
          this.inertie = 0.3f;
        if ((double) this.inertie < -0.300000011920929)
          this.inertie = -0.3f;
        Vector3 vector3 = game_scrollinfoimages.textscrollfather.transform.position;
        vector3.x += this.inertie;
        game_scrollinfoimages.textscrollfather.transform.position = vector3;
        vector3 = game_scrollinfoimages.textscrollfather.transform.localPosition;
        if ((double) vector3.x > (double) game_scrollinfoimages.startval)
          vector3.x = game_scrollinfoimages.startval;
        if ((double) vector3.x < (double) game_scrollinfoimages.startval - (double) game_scrollinfoimages.maxyval)
          vector3.x = game_scrollinfoimages.startval - game_scrollinfoimages.maxyval;
        game_scrollinfoimages.textscrollfather.transform.localPosition = vector3;
        this.inertie *= 0.91f;
        if ((double) Mathf.Abs(this.inertie) < 0.00999999977648258)
          this.inertie = 0.0f;
      }
    }
    // Any left-button release, inside the collider or not, ends the drag and clears the storyboard
    // override.
    if (!Input.GetMouseButtonUp(0))
      return;
    game_storyboard_scrollin.scrolloverrid = false;
    game_scrollinfoimages.wasIpressed = false;
  }
}
