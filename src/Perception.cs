/*
 * Updates the BlackBoard's sight information each physics step. It first clears the visibility
 * flags. If the player is within fieldOfView distance, it casts a ray toward the player on
 * layerMask. Only when the first hit is tagged Player does it mark the player visible and record
 * the facing direction; within attackRange it also sets the range flag and the distance.
 */
using UnityEngine;

[RequireComponent(typeof(BlackBoard))]
public class Perception : MonoBehaviour
{
    public float fieldOfView;
    public float attackRange;

    [SerializeField] LayerMask layerMask;

    BlackBoard board;

    private void Awake()
    {
        board = GetComponent<BlackBoard>();
    }

    private void FixedUpdate()
    {
        ResetBoardInfo();

        // fieldOfView is used as a radius in world units, not an angle.
        if (IsPlayerInRange(fieldOfView))
        {
            RaycastHit2D hit = Physics2D.Raycast(transform.position, EnemytoPlayerDirection(),Mathf.Infinity,layerMask);

            // Anything on layerMask between the enemy and the player is hit first and blocks
            // sight.
            if (hit.collider != null)
            {
                if (hit.collider.gameObject.tag == "Player")
                {
                    board.playerVisible = true;
                    PlayerDirection();

                    if (IsPlayerInRange(attackRange))
                    {
                        board.playerAttackRange = true;
                        board.distanceToPlayer = DistanceToPlayer();
                    }
                }
            }
        }
    }

    void ResetBoardInfo()
    {
        board.playerVisible = false;
        board.playerAttackRange = false;
    }

    bool IsPlayerInRange(float range)
    {
        return Vector3.Distance(transform.position, board.player.transform.position) <= range;
    }

    float DistanceToPlayer()
    {
        return Vector3.Distance(transform.position, board.player.transform.position);
    }

    Vector2 PlayerDirection()
    {
        float _directionSelected = board.player.transform.position.x - transform.position.x;
        Vector2 selectedDirection = Vector2.down;

        // For example, a player at x 5 and an enemy at x 2 give 3, so the direction is right.
        // Equal x values leave it at Vector2.down.
        if (_directionSelected > 0)
        {
            selectedDirection = Vector2.right;
        }
        else if (_directionSelected < 0)
        {
            selectedDirection = Vector2.left;
        }

        board.direction = selectedDirection;
        return selectedDirection;
    }
    
    Vector2 EnemytoPlayerDirection()
    {
        return board.player.transform.position - transform.position;
    }

}
