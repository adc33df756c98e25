/*
 * An asset pairing a rarity with a prefab, which LootTable draws from.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Loot.asset", menuName = "LootTable/Loot")]

public class LootData : ScriptableObject
{
    public Rarity rarity;
    public GameObject objToSpawn;
}
