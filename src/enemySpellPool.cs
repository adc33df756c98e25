/*
 * Pre-builds a fixed pool of enemy spells and lends them out through a queue. Start hides the
 * prefab and creates spellAmount copies, each with its own warning UI object and all child parts
 * hidden. CastSpell dequeues one and activates it and its trail. It passes the target, caster and
 * the trail and destruction transforms to its EnemySpellScript. DeactivateSpell hides every part
 * and enqueues the spell again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class enemySpellPool : MonoBehaviour
{
    [SerializeField]
    private GameObject spell;
    [SerializeField]
    private int spellAmount = 30;
    [SerializeField]
    private GameObject m_spellWarning;
    [SerializeField]
    private GameObject m_spellWarningUI;
    [SerializeField]
    private GameObject m_spellWarningPool;

    /// <summary>
    /// Every spell created, whether in use or not; notInUse holds only the free ones.
    /// </summary>
    private List<GameObject> allSpells = new List<GameObject>();
    private Queue<GameObject> notInUse = new Queue<GameObject>();

    /// <summary>
    /// Assigned in Awake, so other objects can reach the pool from their own Start onward.
    /// </summary>
    public static enemySpellPool Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        // Instantiated copies keep the prefab's active state, so hiding it first makes every copy
        // start inactive.
        spell.SetActive(false);

        for (int i = 0; i < spellAmount; i++)
        {
            GameObject enemySpellWarningUI = Instantiate(m_spellWarningUI);
            enemySpellWarningUI.transform.parent = m_spellWarningPool.transform;
            enemySpellWarningUI.SetActive(false);

            GameObject thisSpell = Instantiate(spell);
            thisSpell.transform.Find("SpellTrail").gameObject.SetActive(false);
            thisSpell.transform.Find("SpellDestruction").gameObject.SetActive(false);
            thisSpell.transform.Find("Spell").gameObject.SetActive(false);
            thisSpell.transform.Find("SpellWarning").gameObject.SetActive(false);
            // Each spell is paired with its own warning UI object here, and the pairing lasts as
            // long as the pool.
            thisSpell.transform.Find("Spell").GetComponent<EnemySpellScript>().m_spellWarningImage = enemySpellWarningUI;
            thisSpell.transform.parent = transform;
            allSpells.Add(thisSpell);
            notInUse.Enqueue(thisSpell);
            thisSpell.SetActive(false);
        }
    }

    public void CastSpell(GameObject enemy, GameObject spellType, Vector3 playerPosition)
    {
        // The pool never grows: with 30 spells, a 31st concurrent cast throws until
        // DeactivateSpell returns one.
        if (!notInUse.TryPeek(out _))
        {
            throw new System.Exception("Error, Queue of Spells not in use is empty.");
        }
        GameObject thisSpell = notInUse.Dequeue();
        thisSpell.SetActive(true);
        Transform spellTrail = thisSpell.transform.Find("SpellTrail");
        spellTrail.gameObject.SetActive(true);
        Transform spellDestruction = thisSpell.transform.Find("SpellDestruction");

        Transform spellTransform = thisSpell.transform.Find("Spell");
        spellTransform.GetComponent<EnemySpellScript>().SetPlayerPosition(playerPosition);
        spellTransform.GetComponent<EnemySpellScript>().SetCaster(enemy);
        spellTransform.gameObject.SetActive(true);

        DamageType damageType = spellTransform.GetComponent<EnemySpellScript>().m_damageType;
        TrajectoryCalculator.Trajectories trajectory = spellTransform.GetComponent<EnemySpellScript>().m_trajectory;

        spellTransform.GetComponent<EnemySpellScript>().m_damageType = damageType;

        spellTransform.GetComponent<EnemySpellScript>().m_trajectory = trajectory;

        // The trail and destruction objects are siblings of "Spell", so they are handed to its
        // script directly.
        spellTransform.GetComponent<EnemySpellScript>().SetSpellTrail(spellTrail);
        spellTransform.GetComponent<EnemySpellScript>().SetSpellDestruction(spellDestruction);

        spellTransform.gameObject.SetActive(true);
        spellTrail.gameObject.SetActive(true);
    }

    /// <summary>
    /// Takes the root pool object holding the Spell, SpellTrail, SpellDestruction and SpellWarning
    /// children, not the "Spell" child.
    /// </summary>
    public void DeactivateSpell(GameObject deactivateSpell)
    {
        deactivateSpell.transform.Find("Spell").gameObject.SetActive(false);
        deactivateSpell.transform.Find("SpellTrail").gameObject.SetActive(false);
        deactivateSpell.transform.Find("SpellDestruction").gameObject.SetActive(false);
        deactivateSpell.transform.Find("SpellWarning").gameObject.SetActive(false);

        deactivateSpell.SetActive(false);
        notInUse.Enqueue(deactivateSpell);
    }

    /// <summary>
    /// Reports the configured pool size, not how many spells are free.
    /// </summary>
    public int GetSpellAmount()
    {
        return spellAmount;
    }

}
