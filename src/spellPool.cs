/*
 * Object pool for player spells. Start creates spellAmount inactive copies under this object and
 * queues them. CastSpell takes one from the queue and wires its Spell child, and DeactivateSpell
 * switches the parts off and queues the object again. Awake points Instance at this pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class spellPool : MonoBehaviour
{
    [SerializeField]
    private GameObject spell;
    [SerializeField]
    private int spellAmount = 15;
    List<GameObject> allSpells = new List<GameObject>();
    Queue<GameObject> notInUse = new Queue<GameObject>();

    private GameObject m_item1;
    private GameObject m_item2;
    private GameObject m_item3;

    void Start()
    {
        //instantiate necessary amount of spells upon initialisation.
        spell.SetActive(false);
        // The prefab was switched off above, so clones are created inactive and no spell OnEnable
        // runs before a caster is set.
        for (int i = 0; i < spellAmount; i++)
        {
            GameObject obj = Instantiate(spell);
            obj.transform.parent = transform;
            allSpells.Add(obj);
            notInUse.Enqueue(obj);
            obj.SetActive(false);
        }

    }

    //prepare spell for usage. Additionally gets references of the tweezled items, and sets them up for the spell.
    public void CastSpell(out GameObject outItem3, GameObject player, bool firstShot)
    {
        // Dequeue throws when all pooled spells are in flight.
        GameObject newSpell = notInUse.Dequeue();
        newSpell.SetActive(true);
        var spellTrail = newSpell.transform.Find("SpellTrail");
        spellTrail.gameObject.SetActive(true);
        var spellDestruction = newSpell.transform.Find("SpellDestruction");

        //Sets the casting references and items.
        Component newSpellSub = newSpell.transform.Find("Spell");
        newSpellSub.GetComponent<SpellComponent>().SetCaster(player);
        // Items are read from the caster's own Spell child only on a first shot and cached here;
        // follow-up shots reuse that cache.
        if (firstShot)
        {
            m_item1 = player.transform.Find("Spell").GetComponent<SpellComponent>().m_item1;
            m_item2 = player.transform.Find("Spell").GetComponent<SpellComponent>().m_item2;
            m_item3 = player.transform.Find("Spell").GetComponent<SpellComponent>().m_item3;
        }
        newSpellSub.gameObject.GetComponent<SpellComponent>().SetAllItems(m_item1, m_item2, m_item3);
        newSpellSub.gameObject.GetComponent<SpellComponent>().SetFirstShot(firstShot);
        newSpellSub.GetComponent<SpellComponent>().SetSpellTrail(spellTrail);
        newSpellSub.GetComponent<SpellComponent>().SetSpellDestruction(spellDestruction);
        // Switched on last, so OnEnable sees the caster, items, trail and destruction object
        // already set.
        newSpellSub.gameObject.SetActive(true);

        outItem3 = m_item3;
    }

    public static spellPool Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    public void DeactivateSpell(GameObject deactivateSpell)
    {
        deactivateSpell.transform.Find("Spell").gameObject.SetActive(false);
        deactivateSpell.transform.Find("SpellTrail").gameObject.SetActive(false);
        deactivateSpell.transform.Find("SpellDestruction").gameObject.SetActive(false);

        deactivateSpell.SetActive(false);
        // There is no duplicate check, so returning the same object twice queues it twice.
        notInUse.Enqueue(deactivateSpell);
    }
}
