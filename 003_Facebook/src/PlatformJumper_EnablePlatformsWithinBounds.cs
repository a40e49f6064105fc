/*
 * When a Platform-tagged object enters this trigger, this switches on that object's box collider,
 * its PlatformJumper_PlatformColliderEnabler and its sprite renderer, so it becomes visible and
 * collidable.
 */
using UnityEngine;

public class PlatformJumper_EnablePlatformsWithinBounds : MonoBehaviour {

 void OnTriggerEnter2D(Collider2D other)  
    {
        if(other.gameObject.tag == "Platform")
        {
            other.gameObject.GetComponent<BoxCollider2D>().enabled = true;
            other.gameObject.GetComponent<PlatformJumper_PlatformColliderEnabler>().enabled = true;
            other.gameObject.GetComponent<SpriteRenderer>().enabled = true;
        }
    }
}
