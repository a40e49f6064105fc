/*
 * After a random delay of up to half a second, hides the linked friend, plays a sound pitched
 * between 0.7 and 1 and fires the explosion animation, so grouped explosions go off unevenly.
 */
using UnityEngine;

public class collect_AnimatedExplosion_RandomExplode : MonoBehaviour
{
    private Animator anim;
    private AudioSource audio;
    public GameObject linkedFriend;

    void Start()
    {
        anim = GetComponent<Animator>();
        audio = GetComponent<AudioSource>();
        audio.pitch = Random.Range(0.7f, 1f);

        Invoke("StartExplosionAnimation", Random.Range(0f, 0.5f));
    }

    void StartExplosionAnimation()
    {
        linkedFriend.gameObject.SetActive(false);
        audio.Play();
        anim.SetTrigger("DoTheExplosionEffect");
    }
}
