/*
 * Reads input each frame and applies it on the physics step. Update stores the horizontal axis
 * scaled by runSpeed and latches a jump press. FixedUpdate passes both to PlayerController.Move
 * and clears the jump. The animator's idle and facing flags are set from the same horizontal
 * value.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    private PlayerController m_controller;
    private Animator m_animator;

    private float idleTime = 0f;

    public float runSpeed = 40f;

    float horizontalMove = 0f;
    bool jump = false;
    bool crouch = false;

    // Start is called before the first frame update
    void Start()
    {
        m_animator = gameObject.GetComponent<Animator>();
        m_controller = gameObject.GetComponent<PlayerController>();
    }

    // Update is called once per frame
    void Update()
    {
        horizontalMove = Input.GetAxisRaw("Horizontal") * runSpeed;

        AnimatePlayer();

        if (Input.GetButtonDown("Jump"))
        {
            // Latched because GetButtonDown is true for only one frame, which could fall between
            // physics steps.
            jump = true;
        }
    }

    void FixedUpdate()
    {
        // With the default 0.02 s step, full right input gives 40 * 0.02 = 0.8, which Move turns
        // into a target velocity of 8.
        m_controller.Move(horizontalMove * Time.fixedDeltaTime, crouch, jump);
        jump = false;
    }

    void AnimatePlayer()
    {
        if (horizontalMove == 0)
            m_animator.SetBool("isIdle", true);

        if (Mathf.Abs(horizontalMove) <= 0.3 && m_animator.GetBool("isIdle") == false)
            idleTime += Time.deltaTime;

        if (Mathf.Abs(horizontalMove) >= 0.3)
            m_animator.SetBool("isIdle", false);

        // About one second of accumulated slow, non-idle movement forces the idle state once, then
        // the count restarts.
        if (idleTime >= 1)
        {
            m_animator.SetBool("isIdle", true);
            idleTime = 0;
        }

        // Inside the ±0.5 dead zone, left and right keep their last values, so the facing
        // animation holds.
        if (horizontalMove > 0.5f)
        {
            m_animator.SetBool("left", false);
            m_animator.SetBool("right", true);
        }
        if (horizontalMove < -0.5f)
        {
            m_animator.SetBool("right", false);
            m_animator.SetBool("left", true);
        }
    }
}
