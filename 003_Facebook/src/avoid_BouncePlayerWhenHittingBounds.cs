/*
 * Pushes the object tagged avoid_spaceship back when it collides with this bound. The impulse has
 * strength bounceForce and points right from the left bound and left from the right bound.
 */
using UnityEngine;

public class avoid_BouncePlayerWhenHittingBounds : MonoBehaviour {

    public enum BoundsPosition
    {
        left = 0,
        right = 1
    }
    public BoundsPosition position;
    public float bounceForce = 50;

    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.tag == "avoid_spaceship")
        {
            float usedBounceForce = bounceForce;

            if (position == BoundsPosition.right)
            {
                usedBounceForce *= -1;
            }
            other.gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(usedBounceForce, 0), ForceMode2D.Impulse);
        }
    }
}
