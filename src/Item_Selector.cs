/*
 * Binds inventory items to the Q, W and E spell slots. Each frame, Update reads the item
 * highlighted in UI_Inventory. When Q, W or E is pressed, it places that item in the matching
 * slot, updates the slot's icon and effect images, and passes the item to SpellComponent. An item
 * may occupy several slots only while its selectionCount stays below its amount, so each slot
 * holding it counts once against its stack. CheckForResssources clears slots whose item lacks
 * enough units, and HighlightEmptySlots flashes indicators over slots without an icon.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Item_Selector : MonoBehaviour
{
    public static Item_Selector Instance { get; private set; }
    /// <summary>
    /// Holds the item currently highlighted in the inventory UI, copied from m_inventory every
    /// frame; it is null until the player picks one.
    /// </summary>
    private Item m_selectedItem;

    protected Item m_itemQ;
    protected Item m_itemW;
    protected Item m_itemE;

    /// <summary>
    /// GetItems returns this same array instance each time, so callers share it and see its
    /// contents change.
    /// </summary>
    private Item[] items = new Item[3];

    [SerializeField] SpellComponent m_spellComponent;
    [SerializeField] private GameObject UI_Selection;
    private Image ImageQ;
    private Image ImageW;
    private Image ImageE;

    private Image EffectQ;
    private Image EffectW;
    private Image EffectE;

    private Image EmptyQ;
    private Image EmptyW;
    private Image EmptyE;

    public UI_Inventory m_inventory;

    int counter;
    private void Awake()
    {
        // Instance is set in Awake so that other components can reach this selector from their own
        // Start.
        Instance = this;
    }

    private void Start()
    {
        // Each child is found by name: if a child is renamed or missing, Find returns null and the
        // GetComponent call throws.
        EffectQ = UI_Selection.transform.Find("Effect_Q").GetComponent<Image>();
        EffectW = UI_Selection.transform.Find("Effect_W").GetComponent<Image>();
        EffectE = UI_Selection.transform.Find("Effect_E").GetComponent<Image>();

        ImageQ = UI_Selection.transform.Find("Item_Q").transform.Find("Item_img").GetComponent<Image>();
        ImageW = UI_Selection.transform.Find("Item_W").transform.Find("Item_img").GetComponent<Image>();
        ImageE = UI_Selection.transform.Find("Item_E").transform.Find("Item_img").GetComponent<Image>();
        EmptyQ = UI_Selection.transform.Find("Empty_Q").GetComponent<Image>();
        EmptyW = UI_Selection.transform.Find("Empty_W").GetComponent<Image>();
        EmptyE = UI_Selection.transform.Find("Empty_E").GetComponent<Image>();

        // Clearing the icons matters because HighlightEmptySlots treats a null icon sprite as an
        // empty slot.
        EffectQ.sprite = null;
        EffectW.sprite = null;
        EffectE.sprite = null;

        ImageQ.sprite = null;
        ImageW.sprite = null;
        ImageE.sprite = null;

        // Empty indicators start hidden and are only shown briefly by FlashEmpty.
        EmptyQ.gameObject.SetActive(false);
        EmptyW.gameObject.SetActive(false);
        EmptyE.gameObject.SetActive(false);
    }

    /// <summary>
    /// Global update function for the equipment slots of the player
    /// </summary>
    private void Update()
    {
        // This is polled every frame, so whichever item UI_Inventory highlights at the moment of a
        // key press is the one that gets slotted.
        m_selectedItem = m_inventory.getSelcetedItem();
        SetItem();
    }

    /// <summary>
    /// Returns the items in the Q, W and E slots
    /// </summary>
    public Item[] GetItems()
    {
        // The slot fields are copied into the array before it is returned, so callers get current
        // slots even though the array itself is shared.
        items[0] = m_itemQ;
        items[1] = m_itemW;
        items[2] = m_itemE;
        return items;
    }
    private void SetItem()
    {
        // Requiring a different item means pressing Q again for the item already in Q does
        // nothing, so it is not counted twice.
        if (Input.GetKeyDown(KeyCode.Q) && m_selectedItem != null && m_selectedItem != m_itemQ) 
        {
            // For example, an item with amount 2 that already sits in two slots has selectionCount
            // 2, so 2 < 2 fails and a third slot is refused.
            if (m_selectedItem.selectionCount < m_selectedItem.amount)
            {
                // The displaced item releases its claim before the new one takes the slot, so
                // selectionCount follows the number of slots holding each item.
                if (m_itemQ != null) { m_itemQ.selectionCount -= 1; }
                m_itemQ = m_selectedItem;
                items[0] = m_itemQ;
                m_itemQ.selectionCount += 1;
                ImageQ.sprite = m_itemQ.GetSprite();
                ImageQ.gameObject.SetActive(true);
                // The effect sprite comes from the item prefab's child that matches the slot:
                // child 0 for Q, 1 for W and 2 for E. Each item prefab therefore needs at least
                // three children with a SpriteRenderer.
                EffectQ.sprite = m_itemQ.GetGameObject().transform.GetChild(0).GetComponent<SpriteRenderer>().sprite;
                EffectQ.gameObject.SetActive(true);
                m_spellComponent.SetItem(KeyCode.Q, m_itemQ);
            }
            else
            {
                Debug.Log(string.Format("Item cannot be slotted in Q, because there are no instances left. ({0})",m_selectedItem.itemType));
            }
        }

        // Each key is checked on its own, so pressing two keys in one frame can put the same item
        // in two slots if its amount allows.
        if (Input.GetKeyDown(KeyCode.W) && m_selectedItem != null && m_selectedItem != m_itemW)
        {
            if (m_selectedItem.selectionCount < m_selectedItem.amount)
            {
                if (m_itemW != null) { m_itemW.selectionCount -= 1; }
                m_itemW = m_selectedItem;
                items[1] = m_itemW;
                m_itemW.selectionCount += 1;
                ImageW.sprite = m_itemW.GetSprite();
                ImageW.gameObject.SetActive(true);
                EffectW.sprite = m_itemW.GetGameObject().transform.GetChild(1).GetComponent<SpriteRenderer>().sprite;
                EffectW.gameObject.SetActive(true);
                m_spellComponent.SetItem(KeyCode.W, m_itemW);
            }
            else
            {
                Debug.Log(string.Format("Item cannot be slotted in W, because there are no instances left. ({0})", m_selectedItem.itemType));
            }
        }

        if (Input.GetKeyDown(KeyCode.E) && m_selectedItem != null && m_selectedItem != m_itemE)
        {
            if (m_selectedItem.selectionCount < m_selectedItem.amount)
            {
                if (m_itemE != null) { m_itemE.selectionCount -= 1; }
                m_itemE = m_selectedItem;
                items[2] = m_itemE;
                m_itemE.selectionCount += 1;
                ImageE.sprite = m_itemE.GetSprite();
                ImageE.transform.gameObject.SetActive(true);
                EffectE.sprite = m_itemE.GetGameObject().transform.GetChild(2).GetComponent<SpriteRenderer>().sprite;
                EffectE.gameObject.SetActive(true);
                m_spellComponent.SetItem(KeyCode.E, m_itemE);
                // Returning here skips the log line below, which therefore runs only when an E
                // assignment is refused.
                return;
            }
            Debug.Log(string.Format("Item cannot be slotted in E, because there are no instances left. ({0})", m_selectedItem.itemType));
        }
    }

    /// <summary>
    /// UI update for the selected items
    /// </summary>
    public void CheckForResssources()
    {
        // All three slots are expected to be filled when this runs, because each slot's item is
        // read without a null check. The first case handles more slots claiming the item than it
        // has units; for example, amount 1 with selectionCount 2 makes this slot drop its claim
        // and clear.
        if(m_itemQ.selectionCount > m_itemQ.amount)
        {
            m_itemQ.selectionCount -= 1;
            ImageQ.sprite = null;
            ImageQ.transform.gameObject.SetActive(false);
            m_itemQ = null;
            EffectQ.sprite = null;
            EffectQ.gameObject.SetActive(false);
            m_spellComponent.SetItem(KeyCode.Q, null);
        } else if (m_itemQ.amount <= 0) {            
            ImageQ.sprite = null;
            ImageQ.transform.gameObject.SetActive(false);
            m_itemQ.selectionCount = 0;
            m_itemQ = null;
            EffectQ.sprite = null;
            EffectQ.gameObject.SetActive(false);
            m_spellComponent.SetItem(KeyCode.Q, null);
        }

        // Slots are checked in the order Q, W, E, each against counts already lowered by earlier
        // slots. For example, an item in Q and W whose amount drops from 2 to 1 clears Q (count 2
        // becomes 1), and W then keeps it because 1 > 1 is false.
        if (m_itemW.selectionCount > m_itemW.amount)
        {
            m_itemW.selectionCount -= 1;
            ImageW.sprite = null;
            ImageW.transform.gameObject.SetActive(false);
            EffectW.sprite = null;
            EffectW.gameObject.SetActive(false);
            m_itemW = null;
            m_spellComponent.SetItem(KeyCode.W, null);
        } else if (m_itemW.amount <= 0)
        {
            ImageW.sprite = null;
            ImageW.transform.gameObject.SetActive(false);
            m_itemW.selectionCount = 0;
            EffectW.sprite = null;
            EffectW.gameObject.SetActive(false);
            m_itemW = null;
            m_spellComponent.SetItem(KeyCode.W, null);
        }

        if (m_itemE.selectionCount > m_itemE.amount)
        {
            m_itemE.selectionCount -= 1;
            ImageE.sprite = null;
            ImageE.transform.gameObject.SetActive(false);
            EffectE.sprite = null;
            EffectE.gameObject.SetActive(false);
            m_itemE = null;
            m_spellComponent.SetItem(KeyCode.E, null);
            // Returning here means E's exhausted-stack check below runs only when E had no
            // over-claim.
            return;
        }

        if (m_itemE.amount <= 0)
        {
            ImageE.sprite = null;
            ImageE.transform.gameObject.SetActive(false);
            EffectE.sprite = null;
            EffectE.gameObject.SetActive(false);
            m_itemE.selectionCount = 0;
            m_itemE = null;
            m_spellComponent.SetItem(KeyCode.E, null);
        }
    }

    /// <summary>
    /// UI update to show where empty slots where when cast spell is pressed
    /// </summary>
    public void HighlightEmptySlots()
    {
        // A null icon sprite marks an empty slot, as it is after Start or after
        // CheckForResssources clears the slot; filled slots have their indicator hidden instead.
        if (ImageQ.sprite == null) StartCoroutine(FlashEmpty(EmptyQ.gameObject));
        else EmptyQ.gameObject.SetActive(false);

        if (ImageW.sprite == null) StartCoroutine(FlashEmpty(EmptyW.gameObject));
        else EmptyW.gameObject.SetActive(false);

        if (ImageE.sprite == null) StartCoroutine(FlashEmpty(EmptyE.gameObject));
        else EmptyE.gameObject.SetActive(false);
    }

    /// <summary>
    /// Routine to flash empty set slot indicator
    /// </summary>
    /// <param name="emptySlot"></param>
    /// <returns></returns>
    private IEnumerator FlashEmpty(GameObject emptySlot)
    {
        // The blink pattern is on 0.1 s, off 0.05 s, on 0.75 s, off 0.1 s, on 0.15 s, then off,
        // about 1.15 s in total.
        emptySlot.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        emptySlot.SetActive(false);
        yield return new WaitForSeconds(0.05f);
        emptySlot.SetActive(true);
        yield return new WaitForSeconds(0.75f);
        emptySlot.SetActive(false);
        yield return new WaitForSeconds(0.1f);
        emptySlot.SetActive(true);
        yield return new WaitForSeconds(0.15f);
        emptySlot.SetActive(false);
    }
}
