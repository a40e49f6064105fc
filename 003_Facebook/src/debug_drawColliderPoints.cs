/*
 * At start, marks each vertex of the player's polygon collider with a small 0.2-unit sphere.
 */
using UnityEngine;

public class debug_drawColliderPoints : MonoBehaviour {

    public PolygonCollider2D playerCollider;
    public PolygonCollider2D platformCollider;

	// Use this for initialization
	void Start () {
        DrawPlayerColliderPoints();
	}

    private void DrawPlayerColliderPoints() {
        // The points are returned as stored on the collider, in its local space.
        Vector2[] points = playerCollider.points;
        foreach (Vector2 point in points)
        {
            GameObject ball = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            ball.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
            // Each point's coordinates become the sphere's world position directly, with no
            // transform applied.
            ball.transform.position = point;
        }
    }

    private void DrawPlatformColliderPoints() {
        Vector2[] points = platformCollider.points;
        foreach(Vector2 point in points)
        {
            GameObject ball = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            ball.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
            ball.transform.position = point; 
        }
    }
}
