/*
 * Destroys its GameObject after the length of the first child's current layer-0 animator state,
 * measured when Start runs.
 */
using UnityEngine;

public class whackem_DestroyAfterAnimation : MonoBehaviour
{
    private Animator animator;

    // Use this for initialization
    void Awake ()
    {
        animator = transform.GetChild(0).GetComponent<Animator>();
    }

	void Start ()
    {
        Destroy(this.gameObject, animator.GetCurrentAnimatorStateInfo(0).length);
    }
}
