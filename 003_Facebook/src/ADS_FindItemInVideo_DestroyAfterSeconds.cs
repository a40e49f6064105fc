/*
 * Destroys its own GameObject a set number of seconds after Start by scheduling a delayed Invoke.
 */
using UnityEngine;

public class ADS_FindItemInVideo_DestroyAfterSeconds : MonoBehaviour {

    public float destroyAfterSeconds = 2;

    private void Start()
    {
        Invoke("DestroyMe", destroyAfterSeconds);
    }

    private void DestroyMe()
    {
        Destroy(gameObject);
    }
}
