/*
 * Stacks copies of the background prefab in a column under this object, starting at startHeight
 * and moving up by the prefab's y scale until the position passes stopHeight. Each copy sits at
 * this object's x and at z = 7.
 */
using UnityEngine;

/// <summary>
/// A simple background generator. Places background pieces one above the other,
/// from the start height up to the stop height.
/// Makes it feel like player is traveling vertically on a never ending map.
/// </summary>

public class PlatformJumper_GenerateBackgroundQuad : MonoBehaviour {

    public GameObject backgroundPiecePrefab;
    public int startHeight;
    public int stopHeight;

    private float backgroundHeight;
    private float currentBackgroundPosition;

    private void Awake() {
        LoadAndSetBackgroundMaterial();
        SetBackgroundHeight();
    }

    void Start() {
        currentBackgroundPosition = startHeight;
        GenerateBackground();
    }

    private void SetBackgroundHeight() {
        backgroundHeight = backgroundPiecePrefab.transform.localScale.y;
    }

    private void LoadAndSetBackgroundMaterial() {
    }

    private void GenerateBackground() {
        // For example, a start of 0, a stop of 100 and a scale of 30 place pieces at 0, 30, 60 and
        // 90. backgroundHeight must be positive for this loop to end.
        while (currentBackgroundPosition <= stopHeight) {
            PlaceBackground(currentBackgroundPosition);
            currentBackgroundPosition += backgroundHeight;
        }
    }

    private void PlaceBackground(float height) {
        Instantiate(backgroundPiecePrefab, new Vector3(transform.position.x, height, 7), Quaternion.identity, transform);
    }
}
