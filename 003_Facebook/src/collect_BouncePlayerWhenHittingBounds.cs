/*
 * When an object tagged avoid_spaceship hits a left or right bound, it gets an x impulse of
 * bounceForce: rightward from the left bound, leftward from the right one. The object must have a
 * Rigidbody2D.
 */
using UnityEngine;

public class collect_BouncePlayerWhenHittingBounds : MonoBehaviour
{
    public enum BoundsPosition
    {
        left, right
    }

    public BoundsPosition position;
    public float bounceForce = 50f;

    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.tag == "avoid_spaceship")
        {
            float bounceDirection = bounceForce;
            if (position == BoundsPosition.right)
            {
                bounceDirection *= -1;
            }

            other.gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(bounceDirection, 0f), ForceMode2D.Impulse);
        }
    }
}
