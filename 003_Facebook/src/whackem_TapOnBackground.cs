/*
 * Clicking this object's collider scores it as objectType through the shared points manager.
 */
using UnityEngine;

public class whackem_TapOnBackground : MonoBehaviour {

	public whackem_Spawner.SpawnableObjects objectType;

	private whackem_PointsManager pointsManager;

	private void Start () {
		pointsManager = whackem_PointsManager.instance;
	}

	private void OnMouseDown () {
		pointsManager.AddPointsForObjectBeingTapped (objectType);
	}
}
