/*
 * Heals a Player-tagged object that touches it, then deactivates itself.
 */
using UnityEngine;

public class HealthPickup : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            // The pickup heals only below 4 health. At 4 or above it stays in place for later use.
            if (collision.gameObject.GetComponent<Player>().GetHealth() < 4)
            {
                collision.gameObject.GetComponent<Player>().HealPlayer();
                gameObject.SetActive(false);
            }
            
        }
    }
}
