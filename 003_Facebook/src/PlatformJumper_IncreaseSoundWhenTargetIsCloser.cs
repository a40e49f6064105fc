/*
 * Each frame sets the AudioSource volume from the distance to the object named "Player" that was
 * found at Start. The volume is silent beyond distanceStartSound, rises linearly to full at zero
 * distance, and is silent whenever the target is gone.
 */
using UnityEngine;

/// <summary>
/// Plays sound when target is in range. Increases louder the closer the target is.
/// </summary>

public class PlatformJumper_IncreaseSoundWhenTargetIsCloser : MonoBehaviour
{
    public float distanceStartSound = 10f;
    public Transform target;

    private AudioSource audioSource;

    private bool minDistanceReached;
    private float distanceFromPlayer;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        target = GameObject.Find("Player").transform;
    }

    void Update()
    {
        if (target != null)
        {
            distanceFromPlayer = Vector2.Distance(transform.position, target.position);

            if (distanceFromPlayer <= distanceStartSound)
            {
                minDistanceReached = true;
            }
            else
            {
                minDistanceReached = false;
            }

            if (minDistanceReached)
            {
                // With distanceStartSound at 10 and a distance of 4, |4/10 - 1| gives 0.6; at
                // exactly 10 the volume is 0, and at 0 it is 1.
                audioSource.volume = Mathf.Abs((distanceFromPlayer / distanceStartSound) - 1);
            }
            else
            {
                audioSource.volume = 0;
            }
        }
        else
        {
            audioSource.volume = 0;
        }
    }
}
