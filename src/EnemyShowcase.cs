/*
 * Fills random empty slot objects with enemies drawn by rarity when the object wakes.
 * CreateSpawnTable shuffles the configured SpawnData list and repeats each entry by its rarity
 * counter. Awake then picks a count between minSpawn and maxSpawn and draws that many entries from
 * the weighted list, with repeats allowed. Spawn parents each new enemy under a slot that has no
 * children.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyShowcase : MonoBehaviour
{

    [SerializeField, Range(1, 5)] int minSpawn;
    [SerializeField, Range(2, 8)] int maxSpawn;

    [SerializeField] List<SpawnData> table;

    [SerializeField] List<GameObject> spawnList;

    [SerializeField] int counterCommon = 5;
    [SerializeField] int counterUncommon = 3;
    [SerializeField] int counterRare = 1;


    /// <summary>
    /// An in-place Fisher–Yates shuffle: each position i swaps with a random index from i to the
    /// end, and the method returns the same list it was given.
    /// </summary>
    List<SpawnData> Shuffle(List<SpawnData> list)
    {
        int n = list.Count;

        for (int i = 0; i < n - 1; i++)
        {
            // random number
            int r = Random.Range(i, n);

            //temp index
            SpawnData temp = list[i];
            // change the value with the value of the random index
            list[i] = list[r];
            // give the temp value to the random place
            list[r] = temp;
        }
        return list;
    }

    List<SpawnData> CreateSpawnTable()
    {
        table = Shuffle(table);
        List<SpawnData> newSpawnTable = new List<SpawnData>();

        foreach (SpawnData item in table)
        {
            int value = 0; // rarity spawn chance

            // With the default counters, a Common entry fills 5 places, Uncommon 3 and Rare 1. Any
            // other rarity adds none and can never be drawn.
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
            for (int j = 0; j < value; j++) //filling spawnable list
            {
                newSpawnTable.Add(item);
            }
        }
        return newSpawnTable;
    }

    private void Awake()
    {
        List<SpawnData> newSpawnTable = CreateSpawnTable(); //creating list with spawnable enemys

        List<SpawnData> itemsToSpawn = new List<SpawnData>();
        // Integer Random.Range excludes its upper bound, hence the +1: minSpawn 2 and maxSpawn 4
        // yield 2, 3 or 4.
        int spawnAmmount = Random.Range(minSpawn, maxSpawn + 1); //ammount of enemys

        //choosing random enemys
        for (int i = 0; i < spawnAmmount; i++)
        {
            // Taking element 0 after a full shuffle is a uniform pick from the weighted list, so
            // with one Common and one Rare entry the Common wins 5 draws in 6. An empty weighted
            // list makes [0] throw.
            itemsToSpawn.Add(Shuffle(newSpawnTable)[0]);
        }

        Spawn(itemsToSpawn);
    }

    void Spawn(List<SpawnData> spawnList)
    {
        foreach (SpawnData item in spawnList)
        {
            List<GameObject> emptyList = GetEmptyList();

            // Each instantiation gives a slot a child, so this list shrinks. Once it is empty, the
            // remaining enemies are skipped.
            if (emptyList.Count <= 0)
            {
                return;
            }
            int index = Random.Range(0, emptyList.Count);

            GameObject parent = emptyList[index];

            Instantiate(item.objToSpawn, parent.transform.position, Quaternion.identity, parent.transform);
        }
    }

    List<GameObject> GetEmptyList()
    {
        List<GameObject> list = new List<GameObject>();
        foreach (GameObject item in spawnList)
        {
            if (item.transform.childCount <= 0)
            {
                list.Add(item);
            }
        }
        return list;
    }
}
