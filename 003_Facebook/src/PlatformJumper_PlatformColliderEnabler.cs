/*
 * Turns the platform's polygon collider off while anything stays in a trigger on this object, and
 * turns it back on after more than five Update frames pass with no stay callback resetting count.
 */
using UnityEngine;

public class PlatformJumper_PlatformColliderEnabler : MonoBehaviour
{

    bool isTriggered;
    PolygonCollider2D platformColl;
    int count;

    void Start()
    {
        platformColl = GetComponent<PolygonCollider2D>();
    }

    void Update()
    {
        count++;
        if (isTriggered && count > 5)
        {
            isTriggered = false;
            platformColl.enabled = true;
        }
    }

    void OnTriggerStay2D(Collider2D other)
    {
        if (other.gameObject == this)
        {
            return;
        }

        isTriggered = true;
        platformColl.enabled = false;
        count = 0;
    }
}
