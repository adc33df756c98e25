using UnityEngine;
using UnityEngine.Events;

public class PlayerController : MonoBehaviour
{
    [SerializeField] private float m_JumpForce = 400f;                          // Amount of force added when the player jumps.
    [Range(0, .3f)] [SerializeField] private float m_MovementSmoothing = .05f;  // How much to smooth out the movement
    [SerializeField] private bool m_AirControl = false;                         // Whether or not a player can steer while jumping;
    [SerializeField] private LayerMask m_WhatIsGround;                          // A mask determining what is ground to the character
    [SerializeField] private Transform m_GroundCheck;                           // A position marking where to check if the player is grounded.
    [SerializeField] private Transform m_CeilingCheck;                          // A position marking where to check for ceilings
    [SerializeField] private Collider2D m_CrouchDisableCollider;                // A collider that will be disabled when crouching

    const float k_GroundedRadius = .1f; // Radius of the overlap circle to determine if grounded

    private bool m_Grounded;            // Whether or not the player is grounded.
    const float k_CeilingRadius = .2f; // Radius of the overlap circle to determine if the player can stand up

    private Rigidbody2D m_Rigidbody2D;
    private bool m_FacingRight = true;  // For determining which way the player is currently facing.
    private Vector3 m_Velocity = Vector3.zero;

    private Animator m_Animator;

    [Header("Events")]
    [Space]
    public UnityEvent OnLandEvent;

    [System.Serializable]
    public class BoolEvent : UnityEvent<bool> { }

    private void Awake()
    {
        m_Rigidbody2D = GetComponent<Rigidbody2D>();
        m_Animator = GetComponent<Animator>();

        if (OnLandEvent == null)
            OnLandEvent = new UnityEvent();
    }

    private void FixedUpdate()
    {
        bool wasGrounded = m_Grounded;
        m_Grounded = false;

        // The player is grounded if a circlecast to the groundcheck position hits anything designated as ground
        Collider2D[] colliders = Physics2D.OverlapCircleAll(m_GroundCheck.position, k_GroundedRadius, m_WhatIsGround);
        for (int i = 0; i < colliders.Length; i++)
        {
            // Ignores the player's own collider in case it is on a ground layer.
            if (colliders[i].gameObject != gameObject)
            {
                m_Grounded = true;
                // Fires OnLandEvent once on the step the player lands, not on every grounded step
                // nor for each ground collider.
                if (!wasGrounded)
                {
                    OnLandEvent.Invoke();
                    wasGrounded = true;
                }
            }
        }

        // The -0.5 threshold keeps small downward jitter from counting as falling.
        m_Animator.SetBool("isFalling", !m_Grounded && m_Rigidbody2D.velocity.y < -0.5f);
        CheckforJumpThrough();
    }


    /// <summary>
    /// move is the horizontal input already multiplied by fixedDeltaTime; the factor of 10 turns it
    /// into a target x velocity while vertical velocity is kept.
    /// </summary>
    public void Move(float move, bool crouch, bool jump)
    {
        //only control the player if grounded or airControl is turned on
        if (m_Grounded || m_AirControl)
        {
            // Move the character by finding the target velocity
            Vector3 targetVelocity = new Vector2(move * 10f, m_Rigidbody2D.velocity.y);
            // And then smoothing it out and applying it to the character
            m_Rigidbody2D.velocity = Vector3.SmoothDamp(m_Rigidbody2D.velocity, targetVelocity, ref m_Velocity, m_MovementSmoothing);

            m_Animator.SetFloat("moveSpeed", m_Rigidbody2D.velocity.x);

            // If the input is moving the player right and the player is facing left...
            if (move > 0 && !m_FacingRight)
            {
                // ... flip the player.
                Flip();
            }
            // Otherwise if the input is moving the player left and the player is facing right...
            else if (move < 0 && m_FacingRight)
            {
                // ... flip the player.
                Flip();
            }
        }
        // If the player should jump...
        if (m_Grounded && jump)
        {
            // Add a vertical force to the player.
            m_Grounded = false;
            // m_Grounded is cleared at once, so a second call before the next ground check can't
            // add a second jump force.
            m_Rigidbody2D.AddForce(new Vector2(0f, m_JumpForce));
        }
    }


    /// <summary>
    /// Only the flag changes; the sprite itself is not mirrored here, since the animator uses its
    /// left/right bools for that.
    /// </summary>
    private void Flip()
    {
        // Switch the way the player is labelled as facing.
        m_FacingRight = !m_FacingRight;
    }

    /// <summary>
    /// Pushes against the SmoothDamp velocity while touching terrain in the air, which cuts
    /// sideways velocity against walls. The two equal calls double the push.
    /// </summary>
    private void OnCollisionStay2D(Collision2D collision)
    {
        if (collision.gameObject.layer == LayerMask.NameToLayer("Terrain") || collision.gameObject.layer == LayerMask.NameToLayer("JumpThrough"))
        {
            if (!m_Grounded)
            {
                m_Rigidbody2D.AddForce(-m_Velocity * 1.1f, ForceMode2D.Force);
                m_Rigidbody2D.AddForce(-m_Velocity * 1.1f, ForceMode2D.Force);
            }
        }
    }

    public bool GetFacingRight()
    {
        return m_FacingRight;
    }

    /// <summary>
    /// Turns off Player-JumpThrough collisions while rising, so platforms can be passed from below
    /// and landed on while falling.
    /// </summary>
    private void CheckforJumpThrough()
    {
        if(m_Rigidbody2D.velocity.y > 0)
        {
            Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("JumpThrough"), true);
        }
        else
        {
            Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("JumpThrough"), false);
        }
    }

    public bool CheckIfPlayerFacingRight()
    {
        return m_FacingRight;
    }

    public bool IsPlayerGrounded()
    {
        return m_Grounded;
    }
}
