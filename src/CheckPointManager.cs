/*
 * Keeps the player's respawn point. Awake seeds it from the object tagged "Respawn". Entering an
 * unpassed "Checkpoint" trigger marks that trigger passed and moves the point to it. Entering
 * "EndOfMap" teleports back and damages the Player on the same object.
 */
using UnityEngine;

public class CheckPointManager : MonoBehaviour
{
    Vector3 lastCheckPoint;

    public void SetCheckPoint(Vector3 checkPoint)
    {
        lastCheckPoint = checkPoint;
    }

    private void Awake()
    {
        GameObject startPosition = GameObject.FindGameObjectWithTag("Respawn");

        // Without a Respawn-tagged object, lastCheckPoint stays Vector3.zero until a checkpoint is
        // passed.
        if (startPosition)
        {
            lastCheckPoint = startPosition.transform.position;
        }
    }

    public Vector3 GetCheckPoint()
    {
        return lastCheckPoint;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Checkpoint")
        {
            CheckPointTrigger check = collision.GetComponent<CheckPointTrigger>();

            // Each checkpoint counts once, so walking back through an earlier one does not move
            // the respawn point backwards.
            if (!check.GetCheckPointPassed())
            {
                check.TriggerCheckPoint();
                SetCheckPoint(collision.transform.position);
            }
        }

        if(collision.gameObject.tag == "EndOfMap")
        {
            transform.position = lastCheckPoint;
            // TakeDamage still removes a heart only if its invincibility window has run out.
            gameObject.GetComponent<Player>().TakeDamage(true);
        }
    }

    public void ForceRespawn()
    {
        transform.position = lastCheckPoint;
    }
}
