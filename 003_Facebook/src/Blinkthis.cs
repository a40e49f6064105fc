/*
 * Pulses an object's scale on a timed cycle, and its transparency as well when the alpha step is
 * nonzero. The autotrigger coroutine waits waitbefore, then repeats this cycle: Blink, wait
 * Duration, Stopblink, ease the scale back to originalscale in 16 steps, wait WaitBetween. While a
 * pulse flag is set, Update grows or shrinks the object by a factor scaled by the frame time and turns
 * around at the intensity bound and at the original scale. ForceSettings runs in Start, OnEnable
 * and every Update, and the whole effect is off in game_intro unless
 * BrandData.BlinkStartButtonAllowed is true.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;



public class Blinkthis : MonoBehaviour
{


    /// <summary>
    /// blink grows the object first and blinkinverse shrinks it first. Blink sets one of them
    /// according to intensity, and Stopblink clears both.
    /// </summary>
    bool blink = false;
    bool blinkinverse = false;
    bool isUI = false;

    float speed = 0.02f;
    float intensity = 1f;
    bool goingbigger = true;
    bool goingsmaller = true;
    Color imageColor;
    Image image;
    public float iterations;
    public float incrementalTransparencyValue;
    float MaxAlpha = 1.0f;
    /// <summary>
    /// Steps taken in the current half-cycle. It drives the renderer alpha and goes back to 0 when
    /// the scale returns past originalscale.
    /// </summary>
    int count;

    public bool autoTriggered = false;

    float waitbefore = 3f;
    float WaitBetween = 15f;
    float Duration = 3f;
    public Vector3 originalscale;
    bool originalscaleRead = false;

	/// <summary>
	/// Restarts the pulse cycle. With startdirect the first wait is zero, because the coroutine
	/// creates its WaitForSeconds as soon as it starts, before ForceSettings runs again.
	/// </summary>
	public void StartBlinking(bool startdirect = false)
	{
        if (startdirect)
        {
            this.waitbefore = 0;
            intensity = 0.5f;
        }
		StopAllCoroutines();
		StartCoroutine(autotrigger());
	}

    /// <summary>
    /// Fixed timing and size. These values are applied in Start, OnEnable and every Update, so they
    /// replace anything set between frames.
    /// </summary>
    void ForceSettings()
    {
        intensity = 1.15f;
        speed = 0.011f;
        waitbefore = 3f;
        WaitBetween = 5f;
        Duration = 3f;
    }

    void Awake ()
    {

    }

    void Start()
    {
        if (overallinterface.loadedLevelname() == "game_intro" && BrandData.BlinkStartButtonAllowed == false)
        {
            return;
        }

        ForceSettings();
        // The scale the first time this runs becomes the base that pulses are measured from and
        // eased back to.
        if (!originalscaleRead)
        {
            originalscale = this.gameObject.transform.localScale;
            originalscaleRead = true;
        }
        if (GetComponent<Image>() != null)
        {
            this.image = GetComponent<Image>();
        }

        if (image != null)
        {
            imageColor = GetComponent<Image>().color;
        }

    }

    /// <summary>
    /// Re-enabling restarts the cycle only when autoTriggered is set; otherwise a pulse comes from
    /// StartBlinking.
    /// </summary>
    void OnEnable()
    {
        if (overallinterface.loadedLevelname() == "game_intro" && BrandData.BlinkStartButtonAllowed == false)
        {
            return;
        }

        ForceSettings();
        StopAllCoroutines();
        if (autoTriggered == true)
        {
            StartCoroutine(autotrigger());
        }
    }

    private IEnumerator autotrigger()
    {
        yield return new WaitForSeconds(waitbefore);
        while (true)
        {
            Blink(speed, intensity, 1f);
            yield return new WaitForSeconds(Duration);
            Stopblink();
            // After Stopblink the scale can be above originalscale. Adding one sixteenth of the
            // gap sixteen times, 0.03 s apart, brings it back in about half a second.
            var delta = (originalscale - this.transform.localScale) / 16;
            for (int i = 0; i < 16; i++)
            {
                transform.localScale += delta;
                yield return new WaitForSeconds(0.03f);
            }
            yield return new WaitForSeconds(WaitBetween);
        }
	}

    void Update()
    {
        if (overallinterface.loadedLevelname() == "game_intro" && BrandData.BlinkStartButtonAllowed == false)
        {
            return;
        }

        ForceSettings();

        //check for the speed
        var speedm = 1 + (speed * Time.deltaTime * 60f);

        if (blink == true)
        {
            var blink = gameObject.GetComponent<Renderer>();

            if (goingbigger == true)
            {
                count++;
                gameObject.transform.localScale = gameObject.transform.localScale * speedm;
                if (image == null)
                {
                    if (blink != null)
                    {
                        // The renderer alpha follows count, so it climbs back toward 1 as count
                        // falls. The Image path instead steps its current alpha.
                        blink.material.color = new Color(1, 1, 1, 1 - incrementalTransparencyValue * count);
                    }

                }
                else
                {
                    image.color = new Color(imageColor.r, imageColor.g, imageColor.b, image.color.a - incrementalTransparencyValue);
                }
                // On the way up the direction turns once the scale passes originalscale times
                // intensity; on the way down it turns once the scale drops below originalscale.
                if (gameObject.transform.localScale.x > originalscale.x * intensity)
                {
                    goingbigger = false;
                }
            }
            else
            {
                count--;
                gameObject.transform.localScale = gameObject.transform.localScale / speedm;
                if (image == null)
                {
                    if (blink != null)
                    {
                        blink.material.color = new Color(1, 1, 1, 1 - incrementalTransparencyValue * count);
                    }

                }
                else
                {
                    image.color = new Color(imageColor.r, imageColor.g, imageColor.b, image.color.a + incrementalTransparencyValue);
                }
                if (gameObject.transform.localScale.x < originalscale.x)
                {
                    goingbigger = true;
                    count = 0;
                }
            }
        }
        if (blinkinverse == true)
        {
            var blink = gameObject.GetComponent<Renderer>();

            if (goingsmaller == true)
            {
                count++;
                gameObject.transform.localScale = gameObject.transform.localScale / speedm;
                if (image == null)
                {
                    if (blink != null)
                    {
                        blink.material.color = new Color(1, 1, 1, 1 - incrementalTransparencyValue * count);
                    }

                }
                else
                {
                    image.color = new Color(imageColor.r, imageColor.g, imageColor.b, image.color.a - incrementalTransparencyValue);
                }
                // The inverse pulse shrinks until the scale is below originalscale times
                // intensity, then grows until it passes originalscale.
                if (gameObject.transform.localScale.x < originalscale.x * intensity)
                {
                    goingsmaller = false;
                }
            }
            else
            {
                count--;
                gameObject.transform.localScale = gameObject.transform.localScale * speedm;
                if (image == null)
                {
                    if (blink != null)
                    {
                        blink.material.color = new Color(1, 1, 1, 1 - incrementalTransparencyValue * count);
                    }

                }
                else
                {
                    image.color = new Color(imageColor.r, imageColor.g, imageColor.b, image.color.a + incrementalTransparencyValue);
                }
                if (gameObject.transform.localScale.x > originalscale.x)
                {
                    goingsmaller = true;
                    count = 0;
                }
            }
        }
    }

    public void Blink(float speed = 1f, float intensity = 1f, float maxAplha = 1f)
    {
        if (BrandData.BlinkStartButtonAllowed == false)
        {
            return;
        }

        // Start runs again so that imageColor is read from the current state before the pulse
        // begins.
        Start();

        this.speed = speed;
        this.intensity = intensity;

        if (intensity < 1.0f)
        {
            blinkinverse = true;
        }
        else
        {
            blink = true;
        }

        // With the forced values, iterations = 0.15 / 0.00011 ≈ 1364. A maxAplha of 1 makes the
        // alpha step 0, so only the scale changes. An intensity below 1 gives a negative quotient,
        // hence the sign change.
        iterations = ((intensity - 1.0f) / (speed * 0.01f));

        if (intensity < 1.0f)
        {
            iterations = -iterations;
        }

        MaxAlpha = maxAplha;

        incrementalTransparencyValue = iterations != 0f ? (1.0f - maxAplha) / iterations : 0f;
    }

    /// <summary>
    /// Clears both pulse flags and restores the colour but leaves the scale as it is; autotrigger
    /// eases the scale back afterwards.
    /// </summary>
    public void Stopblink()
    {
        if (BrandData.BlinkStartButtonAllowed == false)
        {
            return;
        }

        blink = false;
        blinkinverse = false;
        if (image == null)
        {
            var blink = gameObject.GetComponent<Renderer>();
            if (blink != null)
            {
                blink.material.color = Color.white;
            }

        }
        else
        {
            GetComponent<Image>().color = imageColor;
        }
    }

}
