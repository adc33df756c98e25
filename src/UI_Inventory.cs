using System.Collections.Generic;
using UnityEngine;
using CodeMonkey.Utils;
using TMPro;
using UnityEngine.UI;

public class UI_Inventory : MonoBehaviour
{
    private float m_itemSlotCellSize = 8f;
    private Inventory m_inventory;

    private Transform m_itemSlotContainer;
    private Transform m_itemSlotTemplate;
    private Player m_player;

    private Transform m_selector;
    private Item m_selectedItem;

    /// <summary>
    /// One-based index of the wheel selection; child 0 of the container is the template, so slot n
    /// is child n.
    /// </summary>
    private int m_mouseSelection = 1;
    private int m_SelectedSlot;

    /// <summary>
    /// Initialize Inventory and selector in scene.
    /// </summary>
    private void Awake()
    {        
        //Inventory setup
        m_itemSlotContainer = transform.Find("InventorySlotContainer");
        m_itemSlotTemplate = m_itemSlotContainer.Find("ItemSlotTemplate");

        //Selector setup
        m_selector = transform.Find("Selector");
        m_selector.gameObject.SetActive(false);
    }

    /// <summary>
    /// Selector check that works by number and mouse
    /// </summary>
    private void Update()
    {
        NumSelect();
        MouseSelect();
    }

    /// <summary>
    /// Selector by mouse
    /// </summary>
    private void MouseSelect()
    {
        if (Input.mouseScrollDelta.y > 0 && m_inventory.GetItemList().Count > 0)
        {
            List<Item> list = m_inventory.GetItemList();
            // Scrolling up wraps from the last slot to the first, so with three items 3 becomes 1.
            m_mouseSelection = m_mouseSelection >= list.Count ? 1 : m_mouseSelection + 1;

            m_selector.transform.position = m_itemSlotContainer.GetChild(m_mouseSelection).Find("Item_Image").GetComponent<Image>().transform.position;
            m_selectedItem = list[m_mouseSelection - 1];

            m_selector.gameObject.SetActive(true);
        }
        if (Input.mouseScrollDelta.y < 0 && m_inventory.GetItemList().Count > 0)
        {
            List<Item> list = m_inventory.GetItemList();
            // Scrolling down wraps from the first slot to the last, so with three items 1 becomes
            // 3; from past the last slot it goes to the last.
            m_mouseSelection = m_mouseSelection < 2 || m_mouseSelection > list.Count ? list.Count : m_mouseSelection - 1;

            m_selector.transform.position = m_itemSlotContainer.GetChild(m_mouseSelection).Find("Item_Image").GetComponent<Image>().transform.position;
            m_selectedItem = list[m_mouseSelection - 1];

            m_selector.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Selector by number
    /// </summary>
    private void NumSelect()
    {
        // Any parsable key string counts, so 0 is ignored below and a number past the list end
        // selects the last item.
        if (int.TryParse(Input.inputString, out m_SelectedSlot))
        {
            // With five items, pressing 9 selects slot 5.
            if (m_SelectedSlot > m_inventory.GetItemList().Count)
            {
                m_SelectedSlot = m_inventory.GetItemList().Count;
            }
            if (m_SelectedSlot < 1)
            {
                return;
            }
            List<Item> list = m_inventory.GetItemList();
            m_selector.transform.position = m_itemSlotContainer.GetChild(m_SelectedSlot).Find("Item_Image").GetComponent<Image>().transform.position;
            m_selectedItem = list[m_SelectedSlot - 1];

            m_selector.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Set player of inventory to avoid multiple players in one scene/multiple instances of the inventory
    /// </summary>
    /// <param name="player"></param>
    public void SetPlayer(Player player)
    {
        this.m_player = player;
    }

    /// <summary>
    /// Inventory create instance and adding items
    /// </summary>
    /// <param name="inventory"></param>
    public void SetInventory(Inventory inventory)
    {
        this.m_inventory = inventory;
        // Subscribes for the life of the inventory; the UI redraws on every add or removal.
        inventory.OnItemListChanged += Inventory_OnItemListChanged;

        RefreshInventoryItems();
    }

    /// <summary>
    /// If Something in the inventory changes, refresh it.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Inventory_OnItemListChanged(object sender, System.EventArgs e)
    {
        RefreshInventoryItems();
    }
    
    /// <summary>
    /// Gets selected Item
    /// </summary>
    /// <returns></returns>
    public Item getSelcetedItem()
    {
        return m_selectedItem;
    }

    /// <summary>
    /// Instantiates slots for the inventory to show
    /// </summary>
    private void RefreshInventoryItems()
    {
        //Destroy all inventory items before refreshing the view
        foreach (Transform child in m_itemSlotContainer)
        {
            // The template stays as the hidden source for clones; every other slot is rebuilt from
            // scratch.
            if (child == m_itemSlotTemplate) continue;

            Destroy(child.gameObject);
        }

        int x = 0;
        int y = 0;
        
        //Initialize inventory and make it viewable
        foreach (Item item in m_inventory.GetItemList())
        {
            RectTransform itemSlotRectTransform = Instantiate(m_itemSlotTemplate, m_itemSlotContainer).GetComponent<RectTransform>();
            itemSlotRectTransform.gameObject.SetActive(true);

            // Each click handler captures its own item, so clicking a slot selects exactly that
            // entry.
            itemSlotRectTransform.GetComponent<Button_UI>().ClickFunc = delegate
            {
                m_selector.gameObject.SetActive(true);
                m_selector.transform.position = itemSlotRectTransform.Find("Item_Image").GetComponent<Image>().transform.position;
                m_selectedItem = item;
            };

            itemSlotRectTransform.anchoredPosition = new Vector2(x * m_itemSlotCellSize, y * m_itemSlotCellSize);

            Image image = itemSlotRectTransform.Find("Item_Image").GetComponent<Image>();
            image.sprite = item.GetSprite();

            TextMeshProUGUI itemAmount = itemSlotRectTransform.Find("Item_Text").GetComponent<TextMeshProUGUI>();
            // Amounts of one or less show no number.
            if(item.amount > 1)
            {
                itemAmount.SetText(item.amount.ToString());
            } else
            {
                itemAmount.SetText("");
            }

            x++;
            // Lays slots out four per row, filling rows downward; the fifth item starts the second
            // row at y = -1.
            if(x >= 4)
            {
                x = 0;
                y--;
            }
        }
    }
}
