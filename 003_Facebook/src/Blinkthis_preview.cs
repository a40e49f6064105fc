/*
 * Runs the same scale pulse as Blinkthis, but on the preview page alone: Awake, Start, Update and
 * the cycle do nothing unless game_storyboard.isPreviewPage is true. Start, Update, Blink and
 * Stopblink also require BrandData.BlinkStartButtonAllowed. When autoTriggered is set, Awake
 * starts the cycle: wait waitbefore, pulse for Duration, stop, wait WaitBetween, repeat. Unlike
 * Blinkthis, Stopblink snaps the scale straight back to originalscale, and the cycle ends once the
 * page is no longer the preview.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
 


public class Blinkthis_preview : MonoBehaviour
{
    Vector3 originalscale;

    bool blink = false;
    bool blinkinverse = false;
    bool isUI = false;

    /// <summary>
    /// Replaced by the 0.011 from ForceSettings in Start and every Update once pulsing is allowed.
    /// </summary>
    float speed = 1f;
    float intensity = 1f;
    bool goingbigger = true;
    bool goingsmaller = true;
    Color imageColor;
    Image image;
    public float iterations;
    public float incrementalTransparencyValue;

    float MaxAlpha = 1.0f;
    /// <summary>
    /// Steps in the current half-cycle. The renderer alpha reads it, and it goes back to 0 when a
    /// pulse returns to originalscale.
    /// </summary>
    int count;

    public bool autoTriggered = false;

    float waitbefore = 3f;
    float WaitBetween = 15f;
    float Duration = 3f;

    /// <summary>
    /// Fixed timing and size, applied again in every Update, so outside changes to these fields
    /// last at most one frame.
    /// </summary>
    void ForceSettings()
    {
        intensity = 1.15f;
        speed = 0.011f;
        waitbefore = 3f;
        WaitBetween = 5f;
        Duration = 3f;
    }

    /// <summary>
    /// The cycle starts here, before Start, so its first wait uses the initial 3-second waitbefore.
    /// On other pages Awake returns before the second debug call.
    /// </summary>
    void Awake()
    {
        Helper.DebugAwake(this.GetType().ToString());

        if (game_storyboard.isPreviewPage == false)
        {
            return;
        }

        if (autoTriggered == true)
        {
            StartCoroutine(autotrigger());
        }
        Helper.DebugAwake(this.GetType().ToString());
    }

    void Start()
    {


        if (game_storyboard.isPreviewPage == false)
        {
            return;
        }

        if(BrandData.BlinkStartButtonAllowed == false)
        {
            return;
        }

        ForceSettings();

        // The base scale for pulses and the value Stopblink restores. It is never set when Start
        // returns early.
        originalscale = this.gameObject.transform.localScale;
        if (GetComponent<Image>() != null)
        {
            this.image = GetComponent<Image>();
        }

        if (this.image != null)
        {
            this.imageColor = GetComponent<Image>().color;
        }





    }

    private IEnumerator autotrigger()
    {
        yield return new WaitForSeconds(this.waitbefore);
        while (true)
        {
            // The page is checked once per cycle, so the coroutine ends at the start of the next
            // cycle after the page stops being the preview.
            if (game_storyboard.isPreviewPage == false)
            {
                yield break;
            }
            this.Blink(this.speed, this.intensity, 1f);
            yield return new WaitForSeconds(this.Duration);
            this.Stopblink();
            yield return new WaitForSeconds(this.WaitBetween);
        }
	}

    void Update()
    {

        if (game_storyboard.isPreviewPage == false)
        {
            return;
        }

        if (BrandData.BlinkStartButtonAllowed == false)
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
                        blink.material.color = new Color(1, 1, 1, 1 - incrementalTransparencyValue * count);
                    }

                }
                else
                {
                    image.color = new Color(imageColor.r, imageColor.g, imageColor.b, image.color.a - incrementalTransparencyValue);
                }
                // Turns around above originalscale times intensity, and turns back below
                // originalscale on the way down.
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
                // The inverse pulse shrinks until below originalscale times intensity, then grows
                // until it passes originalscale.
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

        // Start runs again so that originalscale and imageColor come from the current state.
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

        // With the forced values this is about 1364 steps, and maxAplha 1 gives an alpha step of
        // 0, so only the scale moves.
        iterations = ((intensity - 1.0f) / (speed * 0.01f));

        if (intensity < 1.0f)
        {
            iterations = -iterations;
        }

        MaxAlpha = maxAplha;

        incrementalTransparencyValue = iterations != 0f ? (1.0f - maxAplha) / iterations : 0f;
    }

    public void Stopblink()
    {


        if (BrandData.BlinkStartButtonAllowed == false)
        {
            return;
        }

        blink = false;
        blinkinverse = false;
        // The scale snaps back here, so the next pulse starts from originalscale.
        gameObject.transform.localScale = originalscale;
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
