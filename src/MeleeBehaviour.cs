/*
 * Moves an enemy back and forth along a platform at a fixed speed. Each frame it probes ahead for
 * a Terrain wall and for missing Terrain floor, reverses on either, flips the sprite to match, and
 * then moves. Both probes use m_direction from the previous frame, because that field is updated
 * only after they run.
 */
using UnityEngine;

public class MeleeBehaviour : MonoBehaviour
{
    private float m_MovmentSpeed = 3f;
    private GameObject m_enemy;
    private bool m_IsGoingRight = true;
    private SpriteRenderer m_spriteRenderer;
    Vector3 directionTranslation;
    RaycastHit2D hit;
    Vector3 m_direction;
    // Start is called before the first frame update
    void Start()
    {
        m_spriteRenderer = GetComponent<SpriteRenderer>();
        m_enemy = gameObject;
        m_spriteRenderer.flipX = m_IsGoingRight;
    }

    // Update is called once per frame
    void Update()
    {
        // The move direction is chosen before the probes, so a reversal found this frame changes
        // the movement only from the next frame.
        directionTranslation = m_IsGoingRight ? transform.right : -transform.right;

        CheckForWalls();
        CheckFloor();

        // Scaling by deltaTime gives 3 units per second regardless of frame rate; at 60 fps, for
        // example, that is 0.05 units per frame.
        directionTranslation *= Time.deltaTime * m_MovmentSpeed;

        m_direction = m_IsGoingRight ? transform.right : -transform.right;

        Debug.DrawRay(transform.position + m_direction * 0.5f , m_direction * 1.5f , Color.red);
        
        transform.Translate(directionTranslation);
    }

    /// <summary>
    /// Check for walls within the raycast radius
    /// </summary>
    private void CheckForWalls()
    {                
        // The ray starts one unit ahead and reaches half a unit further, so it covers 1 to 1.5
        // units in front of the enemy.
        hit = Physics2D.Raycast(transform.position + m_direction, m_direction, 0.5f, LayerMask.GetMask("Terrain"));
        if (hit.collider)
        {
            m_IsGoingRight = !m_IsGoingRight;
            m_spriteRenderer.flipX = m_IsGoingRight;
        }
    }

    /// <summary>
    /// Check for floor below
    /// </summary>
    private void CheckFloor()
    {        
        // The ray is cast one unit down from a point one unit ahead; if it hits nothing there is a
        // ledge, so the enemy turns back.
        hit = Physics2D.Raycast(transform.position + m_direction, -transform.up, 1f, LayerMask.GetMask("Terrain"));
        if(hit.collider == null)
        {
            m_IsGoingRight = !m_IsGoingRight;
            m_spriteRenderer.flipX = m_IsGoingRight;
        }
    }
    
    
}
