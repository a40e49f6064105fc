/*
 * Draws a bar whose x scale equals the fraction of hit-effect time left, e.g. 2 of 5 seconds gives
 * 0.4.
 */
using UnityEngine;

public class collect_EnemyHitEffectCountdown : MonoBehaviour
{
    public float totalTimeEffectIsOn = 0.0f;
    public float currentTimeLeft = 0.0f;
    public Collect_EnemyHitEffectManager hitEffectManager;

    private RectTransform rectTransform;
    private float t = 0;

    void Start()
    {
        rectTransform = this.gameObject.GetComponent<RectTransform>();
    }

    void Update()
    {
        // Uses the previous frame's t, and t keeps its last value whenever either time is 0, so
        // the bar holds still then.
        rectTransform.localScale = new Vector3(Mathf.Lerp(0, 1, t), rectTransform.localScale.y, rectTransform.localScale.z);

        if (hitEffectManager.GetHitEffectTimeLeft() != 0f && hitEffectManager.GetTotalHitEffectTime() != 0f)
        {
            t = hitEffectManager.GetHitEffectTimeLeft() / hitEffectManager.GetTotalHitEffectTime();
        }
    }
}
