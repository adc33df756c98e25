/*
 * An asset pairing a rarity with a prefab, used in EnemyShowcase's weighted draws.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Spawn.asset", menuName = "SpawnTable/Spawn")]

public class SpawnData : ScriptableObject
{
    public Rarity rarity;
    public GameObject objToSpawn;
}
