/*
 * At Start, replaces this scene placeholder with a pickup for its Item and then destroys itself.
 */
using UnityEngine;

public class ItemWorldSpawner : MonoBehaviour
{
    public Item m_item;

    private void Start()
    {
        ItemWorld.SpawnItemWorld(transform.position, m_item);
        Destroy(gameObject);
    }
}
