/*
 * Each punch adds the combo level as taps and launches a projectile forward from this object.
 */
using UnityEngine;


public class Boxing_ShootingScript : MonoBehaviour {

	public GameObject projectilePrefab;
	private int score;
	public float forceAmount = 100f;
	public bool isEnabled = true;
	
	public Boxing_ComboMeterController comboController;
	public Boxing_Score scoreManager;
	
	public int scoreMultiplier = -1;

	void Update() {

		scoreMultiplier = comboController.currentComboLevel;
	}

	public void Punch() {
		if (isEnabled) {
			// The multiplier is refreshed every frame, so at combo level 3 a punch adds 3 taps.
			scoreManager.AddNumberOfTaps(scoreMultiplier);
			
			GameObject tempShoot = Instantiate(projectilePrefab, transform.position, Quaternion.identity);
			tempShoot.GetComponent<Rigidbody>().AddForce(forceAmount * transform.forward);
		}
	}
}
