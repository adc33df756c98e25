/*
 * Drops random loot where an enemy dies. Update polls the BlackBoard, and on the first frame
 * enemyState is Die it builds a list that repeats each LootData by its rarity counter. It then
 * draws minSpawn to maxSpawn entries with repeats, instantiates each prefab at the enemy's
 * position and destroys the enemy.
 */
using System.Collections.Generic;
using UnityEngine;


[RequireComponent(typeof(BlackBoard))]
public class LootTable : MonoBehaviour
{
    BlackBoard board;
    [SerializeField]List<LootData> table;

    [SerializeField]int counterCommon = 5;
    [SerializeField] int counterUncommon = 3;
    [SerializeField] int counterRare = 1;

    public int minSpawn;
    public int maxSpawn;

    private void Awake()
    {
        board = GetComponent<BlackBoard>();
    }

    /// <summary>
    /// This is the same in-place shuffle as in EnemyShowcase, and it also reorders the serialized
    /// table itself.
    /// </summary>
    List<LootData> Shuffle(List<LootData> list)
    {
        int n = list.Count;

        for (int i = 0; i < n - 1; i++)
        {
            // random number
            int r = Random.Range(i, n);

            //temp index
            LootData temp = list[i];
            // change the value with the value of the random index
            list[i] = list[r];
            // give the temp value to the random place
            list[r] = temp;
        }
        return list;
    }

    List<LootData> CreateLootTable()
    {
        table = Shuffle(table);
        List<LootData> newLootTable = new List<LootData>();

        foreach (LootData item in table)
        {
            int value = 0;

            // With the default counters, Common, Uncommon and Rare repeat 5, 3 and 1 times. Other
            // rarities add nothing.
            switch (item.rarity)
            {
                case Rarity.Common:
                    value = counterCommon;
                    break;

                case Rarity.Uncommon:
                    value = counterUncommon;
                    break;

                case Rarity.Rare:
                    value = counterRare;
                    break;

                default:
                    break;
            }
            for (int j = 0; j < value; j++)
            {
                newLootTable.Add(item);
            }
        }
        return newLootTable;
    }

    private void Update()
    {
        if (board.enemyState == EnemyState.Die)
        {
            List<LootData> newLootTable = CreateLootTable();

            List<LootData> itemsToSpawn = new List<LootData>();
            int spawnAmmount = Random.Range(minSpawn,maxSpawn + 1);

            for (int i = 0; i < spawnAmmount; i++)
            {
                // A full shuffle followed by element 0 draws uniformly from the weighted list. An
                // empty list here throws.
                itemsToSpawn.Add(Shuffle(newLootTable)[0]);
            }

            SpawnLoot(itemsToSpawn);
            // Destroying the enemy stops Update from running again, so the loot spawns only once.
            Destroy(gameObject);
        }
    }

    void SpawnLoot(List<LootData> spawnList)
    {
        foreach (LootData item in spawnList)
        {
            Instantiate(item.objToSpawn, transform.position, Quaternion.identity);
        }
    }
}
