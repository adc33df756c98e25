/*
 * Toggles the linked hidden room each time a Player-tagged collider enters.
 */
using UnityEngine;

public class TriggerHiddenRoom : MonoBehaviour
{
    [SerializeField, Ink("Red")] HiddenRooms room;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            room.Trigger();
        }
    }
}
