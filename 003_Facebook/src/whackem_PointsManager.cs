/*
 * Keeps the whack game's running score. Taps on objects add that type's value and taps on an empty
 * hole subtract the miss penalty. After each change the total is clamped at zero, written to the
 * UI text and copied to the link script's Score.
 */
using UnityEngine;
using UnityEngine.UI;

public class whackem_PointsManager : MonoBehaviour {

	[HideInInspector]
	public static whackem_PointsManager instance;

	private bool userHasTappedSomething = false;

	private int currentAmountOfPoints = 0;

	[Header("Points per object hit")]
	public int pointsPerMole = 10;
	public int pointsPerEnemy = -30;
	public int pointsPerBonus = 20;
	public int pointsPerMis = -5;

	[Header("Spawnable objects")]
	public GameObject mole, enemy, bonus;

	[Header("UI")]
	public Text scoreText;

	private TaltanoLinkScript taltanoLink;

	private whackem_GameState gameState;

	private void Awake () {
		instance = this;
	}

	private void Start () {
		taltanoLink = GameObject.Find ("TaltanoLink").GetComponent<TaltanoLinkScript> ();
		gameState = whackem_GameState.instance;
	}

	private void Update () {
		// This clamp repeats the one in UpdateScoresWhereNeeded and does not refresh the display.
		if ( currentAmountOfPoints < 0) {
			currentAmountOfPoints = 0;
		}
	}

	/// <summary>
	/// Example: at 20 points, hitting an enemy adds −30, giving −10. UpdateScoresWhereNeeded then
	/// clamps that to 0 before showing it.
	/// </summary>
	public void AddPointsForObjectBeingTapped (whackem_Spawner.SpawnableObjects objectType) {
		switch ( objectType) {
		case whackem_Spawner.SpawnableObjects.mole:
			currentAmountOfPoints += pointsPerMole;
			break;
		case whackem_Spawner.SpawnableObjects.enemy:
			currentAmountOfPoints += pointsPerEnemy;
			break;
		case whackem_Spawner.SpawnableObjects.bonus:
			currentAmountOfPoints += pointsPerBonus;
			break;
		}
		UpdateScoresWhereNeeded ();
	}

	/// <summary>
	/// Returns a type's value without changing the score. Any unlisted type gives 0.
	/// </summary>
	public int GetPointsForObject (whackem_Spawner.SpawnableObjects objectType) {
		switch ( objectType) {
		case whackem_Spawner.SpawnableObjects.mole:
			return pointsPerMole;
		case whackem_Spawner.SpawnableObjects.enemy:
			return pointsPerEnemy;
		case whackem_Spawner.SpawnableObjects.bonus:
			return pointsPerBonus;
		}
		return 0;
	}

	public int GetPointsForTappingHole () {
		return pointsPerMis;
	}

	public void PlayerTappedHole () {
		userHasTappedSomething = true;
		currentAmountOfPoints += pointsPerMis;
		UpdateScoresWhereNeeded ();
	}

	/// <summary>
	/// Must clamp before publishing so that neither the label nor the link script ever sees a
	/// negative score.
	/// </summary>
	private void UpdateScoresWhereNeeded () {
		if ( currentAmountOfPoints < 0) {
			currentAmountOfPoints = 0;
		}
		scoreText.text = currentAmountOfPoints.ToString ();
		taltanoLink.Score = currentAmountOfPoints;
	}

}
