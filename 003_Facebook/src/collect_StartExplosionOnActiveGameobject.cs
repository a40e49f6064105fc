/*
 * Fires the DoExplosionEffect animator trigger once, when the object starts.
 */
using UnityEngine;

public class collect_StartExplosionOnActiveGameobject : MonoBehaviour
{
    private Animator anim;

    void Start()
    {
        anim = GetComponent<Animator>();
        anim.SetTrigger("DoExplosionEffect");
    }
}
