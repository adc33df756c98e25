/*
 * When a Player-tagged object enters the trigger, this plays a submerged sound, then a drowning
 * sound 0.35 s later. After 0.10 s more it respawns the object at its checkpoint and applies
 * damage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnvironmentDamage : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            StartCoroutine(PlaySound(collision));
        }
    }

    IEnumerator PlaySound(Collider2D collision)
    {
        AudioManager.GetInstance().PlaySFXAt("environment_submerged", collision.transform.position);
        yield return new WaitForSeconds(0.35f);
        AudioManager.GetInstance().PlaySFXAt("player_drowning", collision.transform.position);
        yield return new WaitForSeconds(0.10f);
        // The entering collider must carry both a CheckPointManager and a Player.
        collision.GetComponent<CheckPointManager>().ForceRespawn();
        collision.GetComponent<Player>().TakeDamage(false);
    }
}
