/*
 * Plays a one-off blast when this object hits something named "Obstacle" or something whose name
 * contains "ground" in any letter case, or when ForceCollide is called. The blast plays the
 * BlastCircle sound and this object's particles, calls Collision on the GlobalScript of the object
 * named "ScriptContainer", and grows and fades BlastCircle. The triggered flag ignores repeat hits
 * until Untrigger clears it one second later.
 */
using UnityEngine;
using System.Collections;

public class CollisionDetect : MonoBehaviour
{
    public GameObject BlastCircle;
    private bool triggered;
    public float BlastSpeedPerTick = 0.1f;
    public float BlastRefreshRate = 0.01f;

    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.name == "Obstacle" || col.gameObject.name.ToLower().Contains("ground"))
        {
            // Hits that arrive while triggered is set are ignored, so one impact cannot start
            // overlapping blasts.
            if (triggered) return;
            BlastCircle.GetComponent<AudioSource>().Play();
            triggered = true;
            StartCoroutine(Untrigger());
            GetComponent<ParticleSystem>().Play();
            StartCoroutine(Blast());
            GameObject.Find("ScriptContainer").GetComponent<GlobalScript>().Collision();
            GetComponent<Animator>().StopPlayback();
        }
    }

    public void ForceCollide() {
        if (triggered) return;
        BlastCircle.GetComponent<AudioSource>().Play();
        triggered = true;
        StartCoroutine(Untrigger());
        GetComponent<ParticleSystem>().Play();
        StartCoroutine(Blast());
        GameObject.Find("ScriptContainer").GetComponent<GlobalScript>().Collision();
        GetComponent<Animator>().StopPlayback();
    }

    IEnumerator Untrigger()
    {
        yield return new WaitForSeconds(1);
        triggered = false;
    }

    IEnumerator Blast()
    {
        // Resetting scale and alpha first makes each blast start from an invisible point, even if
        // an earlier one was cut short.
        BlastCircle.transform.localScale = new Vector3(0, 0, 0);
        BlastCircle.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);

        // With the defaults, scale rises by 0.1 per tick and reaches 2 after 20 ticks. Alpha falls
        // by 0.1/1.5 ≈ 0.067 per tick, so it hits zero after about 15 ticks. Each
        // WaitForSeconds(0.01) lasts at least one frame.
        while (BlastCircle.transform.localScale.x < 2)
        {
            BlastCircle.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, BlastCircle.GetComponent<SpriteRenderer>().color.a - BlastSpeedPerTick/1.5f);
            BlastCircle.transform.localScale = new Vector3(BlastCircle.transform.localScale.x + BlastSpeedPerTick, BlastCircle.transform.localScale.y + BlastSpeedPerTick, BlastCircle.transform.localScale.z + BlastSpeedPerTick);
            yield return new WaitForSeconds(BlastRefreshRate);
        }
        // Once scaling stops, alpha is set to exactly zero so the circle ends fully hidden.
        BlastCircle.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
    }
}
