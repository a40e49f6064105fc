/*
 * Sets the start platform's sprite from the texture at index 2 of TaltanoLink's CustomTextures
 * and rebuilds its polygon collider to fit. It then moves the platform so that its top edge meets
 * playerFeet. The highest collider point, converted to world space, gives the distance from the
 * platform's pivot to its top, and the platform is placed that far below the feet, at the feet's x
 * and z.
 */
using UnityEngine;

/// <summary>
/// Loads and sets the start platform image. 
/// Gets the highest point of load image and translates player on y axis to calibrate position player on the platform.
/// </summary>

public class PlatformJumper_LoadStartPlatformImage : MonoBehaviour {

    private SpriteRenderer spriteRenderer;
    public Transform playerFeet;

	void Awake () {
        spriteRenderer = GetComponent<SpriteRenderer>();
        Sprite sprite = PlatformJumper_TextureToSprite.ConvertTextureToSprite(GameObject.Find("TaltanoLink").GetComponent<TaltanoLinkScript>().CustomTextures[2]);
        spriteRenderer.sprite = sprite;

        if(GetComponent<PolygonCollider2D>() != null) {
            DestroyImmediate(GetComponent<PolygonCollider2D>(), true);
        }

        AddPolygonCollider();

        Vector2 highestPoint = GetHighestPointOfStartPlatform();
        Vector2 highestDistanceTransformed = transform.TransformPoint(highestPoint);
        // For example, a top point 1.5 units above the pivot with the feet at y = 3 puts the pivot
        // at y = 1.5, so the platform's top meets y = 3.
        float differenceToTranslate = Mathf.Abs(highestDistanceTransformed.y - transform.position.y);

        transform.position = new Vector3(playerFeet.position.x, playerFeet.position.y - differenceToTranslate, playerFeet.position.z);
    }

    private void AddPolygonCollider() {
        gameObject.AddComponent<PolygonCollider2D>();
    }

    private Vector2 GetHighestPointOfStartPlatform() {
        var points = GetComponent<PolygonCollider2D>().points;
        Vector2 highestPoint = points[0];

        foreach (Vector2 point in points) {
            if (point.y > highestPoint.y) {
                highestPoint = point;
            }
        }

        return highestPoint;
    }
}
