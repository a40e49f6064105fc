/*
 * Shows a timed hit overlay on an enemy image. DoEnemyHitEffectForSeconds starts the overlay
 * animation only when it is off and adds its seconds to a countdown. Update lowers that countdown
 * each unpaused frame, and at zero it fires the stop trigger and clears the total.
 * is30PercentHitEffect picks the _30 or _50 variant of every trigger. Each frame the effect object
 * is hidden while the linked options panel is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class Collect_EnemyHitEffectManager : MonoBehaviour
{
	public bool is30PercentHitEffect = true;

	public Image enemyImageHitEffect;
	public Animator enemyHitEffectAnimator;
	public GameObject hitEnemyEffect;

	private TaltanoLinkScript taltanoLinkScript;
	private float totalTimeToShowHitEffect;
	private float timeToShowHitEffect;
	private bool hitEffectIsOn = false;
	private bool isPaused = false;

	// Use this for initialization
	void Start () {
		taltanoLinkScript = GameObject.Find ("TaltanoLink").GetComponent<TaltanoLinkScript> ();
		enemyImageHitEffect.sprite = collect_TextureToSprite.ConvertTextureToSprite(taltanoLinkScript.CustomTextures[1]);
	}

	// Update is called once per frame
	void Update ()
	{
		DeactivateEffectWhenOptionsPanelIsShown ();

		if (isPaused == false)
			timeToShowHitEffect -= Time.deltaTime;

		if (isPaused == false && timeToShowHitEffect <= 0) {
			timeToShowHitEffect = 0;
		
			if (hitEffectIsOn == true) {
				TriggerStopEnemyHitEffect ();
				// Clearing the total after stopping makes GetTotalHitEffectTime read 0 while no
				// effect runs.
				totalTimeToShowHitEffect = 0;
			}
		}
	}

	public void DoEnemyHitEffectForSeconds(float seconds)
	{
		// Only trigger smaller hit effect if the hit effect was not on already.
		// The overlay effect would start again at 0 and make a strange blink effect.
		if (hitEffectIsOn == false) { 
			if (is30PercentHitEffect == true) {
				enemyHitEffectAnimator.SetTrigger ("IsHitByEnemy_30");
			} 
			else {
				enemyHitEffectAnimator.SetTrigger ("IsHitByEnemy_50");
			}
		}

		hitEffectIsOn = true;
		// Time adds up: 1.5 s left plus a 2 s hit gives 3.5 s, and the total is set to that 3.5,
		// not to the sum of all hits.
		timeToShowHitEffect += seconds;
		totalTimeToShowHitEffect = timeToShowHitEffect;
	}

	private void TriggerStopEnemyHitEffect() {
		hitEffectIsOn = false;

		if (is30PercentHitEffect == true)
			enemyHitEffectAnimator.SetTrigger ("StopOverlayEffect_30");
		else
			enemyHitEffectAnimator.SetTrigger ("StopOverlayEffect_50");
	}

	public void PauzeHitEffectTimer() {
		isPaused = true;
	}

	public void ResumeHitEffectTimer() {
		isPaused = false;
	}

	private void DeactivateEffectWhenOptionsPanelIsShown()
	{
		if (taltanoLinkScript.IsOptionsPanelShown == true)
			hitEnemyEffect.SetActive (false);
		else
			hitEnemyEffect.SetActive (true);
	}

	public float GetTotalHitEffectTime() {
		return totalTimeToShowHitEffect;
	}

	public float GetHitEffectTimeLeft() {
		return timeToShowHitEffect;
	}
}
