/*
 * Holds a one-way passed flag for a checkpoint: it starts false, and TriggerCheckPoint sets it
 * true and nothing here clears it.
 */
using UnityEngine;

public class CheckPointTrigger : MonoBehaviour
{
    private bool checkPointPassed = false;

    public bool GetCheckPointPassed()
    {
        return checkPointPassed;
    }

    public void TriggerCheckPoint()
    {
        checkPointPassed = true;
    }
}
