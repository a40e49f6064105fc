/*
 * Replaces the player's sprite with the texture at index 0 of TaltanoLink's CustomTextures and
 * rebuilds the polygon collider with physicsMaterialToApply. The rebuild must follow the sprite
 * change, because a PolygonCollider2D takes its outline from the sprite present when it is added.
 * GetLowestPointOfPlayer scans that outline for the smallest local y, and SetLowestPlayerPoint
 * uses it to place lowestPlayerPoint under the player.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sets the players image, and adds a polygon collider to it.
/// Used to determine the lowest point of player, which is usefull when enemies need to damage the player.
/// </summary>

public class PlatformJumper_LoadPlayerImage : MonoBehaviour {

    private SpriteRenderer spriteRenderer;
    public Transform lowestPlayerPoint;
    public PhysicsMaterial2D physicsMaterialToApply;
    public Text colliderInfo;

    private void Awake() {
        spriteRenderer = GetComponent<SpriteRenderer>();

        Sprite sprite = PlatformJumper_TextureToSprite.ConvertTextureToSprite(GameObject.Find("TaltanoLink").GetComponent<TaltanoLinkScript>().CustomTextures[0]);
        spriteRenderer.sprite = sprite;

        AddPolygonCollider();
        SetLowestPlayerPoint();
    }

    private void SetLowestPlayerPoint() {
        Vector2 lowestPoint = GetLowestPointOfPlayer();
        lowestPlayerPoint.transform.localPosition = new Vector3(0, lowestPoint.y, 0);
    }

    private void AddPolygonCollider() {
        // DestroyImmediate removes the old collider at once, so the new one replaces it instead of
        // sitting beside it; plain Destroy would only take effect after the frame.
        DestroyImmediate(GetComponent<PolygonCollider2D>());
        var collider = gameObject.AddComponent<PolygonCollider2D>();
        collider.sharedMaterial = physicsMaterialToApply;
    }

    private Vector2 GetLowestPointOfPlayer() {
        var points = GetComponent<PolygonCollider2D>().points;
        // Starting from the first point means the outline must hold at least one point.
        Vector2 lowestPoint = points[0];

        foreach(Vector2 point in points) {
            if(point.y < lowestPoint.y) {
                lowestPoint = point;
            }
        }

        return lowestPoint;
    }

    private void DrawColliderPoints()
    {
        var points = GetComponent<PolygonCollider2D>().points;

        foreach (Vector2 point in points)
        {
            var temp = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            temp.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
            temp.transform.position = point;
            temp.transform.parent = transform;
        }
    }
}
