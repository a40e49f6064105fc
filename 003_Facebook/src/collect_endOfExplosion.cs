/*
 * Exposes a GameObject field, toDestroy, that can be set in the inspector.
 */
using UnityEngine;

public class collect_endOfExplosion : MonoBehaviour {

    public GameObject toDestroy;

    public void DestroyExplosions() { 
        
    }

}
