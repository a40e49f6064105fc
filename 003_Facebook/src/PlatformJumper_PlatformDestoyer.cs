/*
 * Destroys any object tagged Platform as soon as it enters this object's 2D trigger.
 */
using UnityEngine;

public class PlatformJumper_PlatformDestoyer : MonoBehaviour
{
    void OnTriggerEnter2D ( Collider2D col )
    {
        if ( col .CompareTag ( "Platform" ))
        {
            Destroy( col .gameObject );
        }
    }
}
