/*
 * Schedules its own GameObject's destruction `time` seconds after Start, half a second by default.
 */
using UnityEngine;

public class whackem_DestroyAfterSeconds : MonoBehaviour
{
    public float time = 0.5f;
	void Start ()
    {
        Invoke("DestroyMe", time);
	}
	
    public void DestroyMe()
    {
        Destroy(this.gameObject);
    }
}
