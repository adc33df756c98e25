/*
 * Serializable inventory entry holding a type, a stack amount and selectionCount, which
 * Item_Selector uses to count how many spell slots hold this entry. Sprite and prefab lookups go
 * through ItemAssets.Instance, keyed by the type's enum name.
 */
using UnityEngine;

[System.Serializable]
public class Item
{
    public enum ItemType
    {
        CyclopsEye,
        BasiliskHead,
        MinotaurHoof,
        FrogLeg,
        MagmaBloom,
        MoonGrass,
        RedBerry
    }
    public ItemType itemType;
    public int amount;
    public int selectionCount;

    public Sprite GetSprite()
    {
        // ItemAssets has a key for every ItemType name, so the else branch covers a type whose
        // prefab field was left unassigned.
        if (ItemAssets.Instance.gameObjects[itemType.ToString()] != null)
        {
            return ItemAssets.Instance.gameObjects[itemType.ToString()].GetComponent<SpriteRenderer>().sprite;
        }
        else
        {
            Debug.Log(string.Format("Error. Could not find GameObject {0}.", itemType));
            return null;
        }
    }

    public GameObject GetGameObject()
    {
        if (ItemAssets.Instance.gameObjects[itemType.ToString()] != null)
        {
            return ItemAssets.Instance.gameObjects[itemType.ToString()];
        }
        else
        {
            Debug.Log(string.Format("Error. Could not find GameObject {0}.", itemType));
            return null;
        }
    }
}
