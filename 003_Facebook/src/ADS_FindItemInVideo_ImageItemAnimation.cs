/*
 * Plays press feedback on an image item by firing an Animator trigger and starting the particle
 * system on its first child; both are looked up in Start.
 */
using UnityEngine;
using UnityEngine.Events;

public class ADS_FindItemInVideo_ImageItemAnimation : MonoBehaviour
{
    Animator animator;
    ParticleSystem particleEffect;

    public string triggerNamePressingImage = "DoWobbleEffect";

    public void Start()
    {
        animator = GetComponent<Animator>();
        particleEffect = transform.GetChild(0).GetComponent<ParticleSystem>();
    }

    public void OnPressingImageItem()
    {
        animator.SetTrigger(triggerNamePressingImage);
        particleEffect.Play();
    }
}
