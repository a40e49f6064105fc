/*
 * Drives the player's rigidbody: it bounces off each platform it lands on, steers sideways from
 * the keyboard axis or the device tilt, and freezes while paused. Pause and Resume only set flags,
 * and FixedUpdate does the work. On the first paused step it saves the velocity and makes the body
 * kinematic, and on the first step after Resume it restores both. The first unpaused step also
 * makes the opening jump.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlatformJumper_PlayerController : MonoBehaviour
{   
    /// <summary>
    /// When false, Awake replaces the sideways force and the speed cap with the PC values.
    /// </summary>
    public bool mobileControls;

    public bool isPaused;
    public bool pauseDisabledTrigger;

    public SpriteRenderer spriteRenderer;

    [Header("Audio")]
    public AudioSource audioPlayer;

    public AudioClip jump;

    Rigidbody2D rb2D;

    public float jumpForce = 10;

    [Header("Change sideways movements force when playtesting on pc (PC = 10) (Mobile = 30)")]

    public float sidewaysMovementForce = 5;
    public float maximumSidewaysSpeed = 5;

    public float sidewaysMovementForcePC = 5;
    public float maximumSidewaysSpeedPC = 5;

    public bool isOnPlatform = true;
    public bool disableAllForces;

    float tiltThreshold = 0.05f;

    bool goingLeft;
    bool goingRight = true;
    /// <summary>
    /// Stays true for 0.1 s after each bounce, so further platform contacts in that time add no
    /// second jump force.
    /// </summary>
    bool IsJumping;
    public bool IsStartOfGame = true;

    bool firstRunAfterPause;

    Vector2 velocityBeforePause;

    float angularoVelocityBeforePause;

    void Awake()
    {
        // Entry 0 of the shared custom sound list replaces any clip set in the inspector.
        jump = TaltanoScript.CustomSounds[0];

        if (!mobileControls)
        {
            sidewaysMovementForce = sidewaysMovementForcePC;
            maximumSidewaysSpeed = maximumSidewaysSpeedPC;
        }
    }

    void Start()
    {
        rb2D = GetComponent<Rigidbody2D>();
    }

    void SetIsJumpingToFalse()
    {
        IsJumping = false;
    }

    public void Pause()
    {
        isPaused = true;
    }

    public void Resume()
    {
        firstRunAfterPause = true;
        isPaused = false;
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if ( !IsJumping && coll.gameObject.tag == "Platform" )
        {
            // Clears the landing speed first, so each bounce starts from rest.
            rb2D.velocity = Vector2.zero;
            rb2D.angularVelocity = 0f;

            IsJumping = true;
            Jump();

            // Invoke calls the method by name, so this string must match SetIsJumpingToFalse
            // exactly.
            Invoke("SetIsJumpingToFalse", 0.1f);
        }

    }

    void FixedUpdate()
    {

       

        if (isPaused)
        {
            // The velocity is saved only while the body is still dynamic, which is the first
            // paused step; later paused steps find it kinematic and keep the saved values.
            if (!rb2D.isKinematic)
            {
                velocityBeforePause = rb2D.velocity;
                angularoVelocityBeforePause = rb2D.angularVelocity;
            }

            rb2D.velocity = Vector2.zero;
            rb2D.angularVelocity = 0f;

            rb2D.isKinematic = true;
        }
        else
        {
            // Restores the saved motion once, on the first step after Resume, and then clears
            // firstRunAfterPause.
            if (firstRunAfterPause && rb2D.isKinematic)
            {
                rb2D.isKinematic = false;
                rb2D.velocity = velocityBeforePause;
                rb2D.angularVelocity = angularoVelocityBeforePause;
            }
            firstRunAfterPause = false;
            rb2D.isKinematic = false;
        }

        if (!isPaused && IsStartOfGame)
        {
            Jump();
            IsStartOfGame = false;
        }

        if ( !isPaused && !disableAllForces )
        {
            if (!mobileControls)
            {
                if (Input.GetAxis("Horizontal") > 0)
                {
                    GoRight();
                }
                if (Input.GetAxis("Horizontal") < 0)
                {
                    GoLeft();
                }
            }
            else
            {
                // Only the sign of the tilt matters, since GoRight and GoLeft get a fixed 1; a
                // tilt within 0.05 of zero stops sideways motion at once.
                float tilt = Input.acceleration.x;

                if ( Mathf.Abs( tilt ) > tiltThreshold )
                {
                    if ( Mathf.Sign( tilt ) == 1 )
                    {
                        GoRight(1);
                    }
                    else
                    {
                        GoLeft(1);
                    }
                }
                else
                {
                    rb2D.velocity = new Vector2(0, rb2D.velocity.y); 
                }
            }
            

            // Clamps horizontal speed to plus or minus maximumSidewaysSpeed; with a cap of 5, 7.2
            // becomes 5 and -6 becomes -5.
            if (rb2D.velocity.x > maximumSidewaysSpeed)
            {
                rb2D.velocity = new Vector2(maximumSidewaysSpeed, rb2D.velocity.y);
            }

            if (rb2D.velocity.x < maximumSidewaysSpeed * -1)
            {
                rb2D.velocity = new Vector2(maximumSidewaysSpeed * -1, rb2D.velocity.y);
            }
        }
    }

    void Jump()
    {
        rb2D.AddForce(Vector3.up * jumpForce);

        audioPlayer.PlayOneShot(jump);
    }

    /// <summary>
    /// When the direction changes, horizontal speed is zeroed first, so the new force does not have
    /// to cancel the old motion. The 180-degree turn about y happens only when the player was
    /// facing left, and goingRight starts true, so the first GoRight never rotates.
    /// </summary>
    void GoRight( float tiltAmount = 1 )
    {
        if ( !goingRight )
        {
            rb2D.velocity = new Vector2(0, rb2D.velocity.y);
        }

        rb2D.AddForce(Vector3.right * sidewaysMovementForce * tiltAmount);

        if (goingLeft)
        {
            transform.Rotate(new Vector3(0, -180, 0));
        }

        goingRight = true;
        goingLeft = false;
    }

    void GoLeft( float tiltAmount = 1 )
    {
        if (!goingLeft)
        {
            rb2D.velocity = new Vector2(0, rb2D.velocity.y);
        }

        rb2D.AddForce(Vector3.left * sidewaysMovementForce * tiltAmount);

        if (goingRight)
        {
            transform.Rotate(new Vector3(0, 180, 0));
        }

        goingLeft = true;
        goingRight = false;
    }
}
