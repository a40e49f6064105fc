/*
 * In Awake, when the Android flag is set, multiplies the object's local scale component-wise by
 * scalemult, so (2,2,1) times (0.5,0.5,1) gives (1,1,1).
 */
using UnityEngine;

public class initialscalechange : MonoBehaviour {

    void Awake()
    {
        Vector3 Scale = this.gameObject.transform.localScale;


        if (this.Android)
        {
            Scale.x = Scale.x * scalemult.x;
            Scale.y = Scale.y * scalemult.y;
            Scale.z = Scale.z * scalemult.z;
        }

        this.gameObject.transform.localScale = Scale;
    }

    public Vector3 scalemult = new Vector3(1f,1f,1f);
    public bool Android = true;
    public bool iOS = true;
}
