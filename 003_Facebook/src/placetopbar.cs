/*
 * Places this object at the topbar's position with x set to zero. From a mouse press until its
 * release, it raycasts each frame from the main camera and sets the static touchtopbar flag while
 * the pointer is over this object's collider.
 */
using UnityEngine;

public class placetopbar : MonoBehaviour {
    
    private GameObject overal;
    public static bool touchtopbar;
    private Camera cam;
    private bool waspressed;

    void Awake()
    {
        cam = Helper.FindInChildren(overallinterface.GetOver(), "Main Camera").GetComponent<Camera>();
        overal = Helper.FindInChildren(overallinterface.GetOver(), "topbar");
        //set the position to the texture position
        Vector3 textureokpos = overal.transform.position;
        textureokpos.x = 0;
        this.gameObject.transform.position = textureokpos;
    }
	void Update () {
	    if(Input.GetMouseButtonDown(0))
        {
            waspressed = true;
        }
        if (waspressed)
        {
            RaycastHit hit;
            Ray ray = this.cam.ScreenPointToRay(Input.mousePosition);

            if (this.gameObject.GetComponent<Collider>().Raycast(ray, out hit, 100000000f))
            {
                touchtopbar = true;
            }
            else
            {
                touchtopbar = false;
            }
            // On release, tracking stops and the flag is cleared in the same frame, even if that
            // frame's raycast hit.
            if (Input.GetMouseButtonUp(0))
            {
                waspressed = false;
                touchtopbar = false;
            }
        }
	}
}
