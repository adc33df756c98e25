/*
 * World-space pickup that carries an Item and displays its sprite. SpawnItemWorld clones the
 * pickup prefab from ItemAssets, which must carry ItemWorld and a SpriteRenderer, and then assigns
 * the item. DropItem spawns the pickup half a unit to the right and pushes it rightward with a
 * physics impulse, which also requires a Rigidbody2D on the prefab.
 */
using UnityEngine;

public class ItemWorld : MonoBehaviour
{
    private Item m_item;
    private SpriteRenderer m_SpriteRenderer;

    /// <summary>
    /// Object that can be picked up
    /// </summary>
    /// <param name="position"></param>
    /// <param name="item"></param>
    /// <returns></returns>
    public static ItemWorld SpawnItemWorld(Vector3 position, Item item)
    {
        Transform transform = Instantiate(ItemAssets.Instance.pfItemWorld, position, Quaternion.identity);

        ItemWorld itemWorld = transform.GetComponent<ItemWorld>();
        // Instantiate runs the clone's Awake before returning, so m_SpriteRenderer is already set
        // when SetItem uses it.
        itemWorld.SetItem(item);

        return itemWorld;
    }

    private void Awake()
    {
        m_SpriteRenderer = GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// Drop item on ground, for spells
    /// </summary>
    /// <param name="dropPostion"></param>
    /// <param name="item"></param>
    /// <returns></returns>
    public static ItemWorld DropItem(Vector2 dropPostion, Item item)
    {
        ItemWorld itemWorld = SpawnItemWorld(dropPostion + Vector2.right * 0.5f, item);

        // With ForceMode2D.Impulse the push is applied all at once, so the velocity change depends
        // on the body's mass.
        itemWorld.GetComponent<Rigidbody2D>().AddForce(Vector2.right * 1f, ForceMode2D.Impulse);

        return itemWorld;
    }

    public void SetItem(Item item)
    {
        this.m_item = item;
        this.m_SpriteRenderer.sprite = item.GetSprite();
    }

    public Item GetItem()
    {
        return m_item;
    }

    public void DestroySelf()
    {
        Destroy(gameObject);
    }
}
