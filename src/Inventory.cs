/*
 * Holds the player's stacked item list and raises OnItemListChanged after every add or remove so
 * that listeners can redraw. Entries are merged by type: adding a type already present increases
 * that entry's amount. Removing takes exactly one unit off the matching entry, whatever amount the
 * argument carries, and drops the entry once it reaches zero. The constructor seeds three types
 * with 10 each.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Inventory
{
    public event EventHandler OnItemListChanged;

    private List<Item> m_itemList = new List<Item>();

    public Inventory()
    {
        AddItem(new Item { itemType = Item.ItemType.CyclopsEye, amount = 10, selectionCount = 0 });
        AddItem(new Item { itemType = Item.ItemType.BasiliskHead, amount = 10, selectionCount = 0 });
        AddItem(new Item { itemType = Item.ItemType.MinotaurHoof, amount = 10, selectionCount = 0 });
        Debug.Log("Invetory initialized");
    }

    public void AddItem(Item item)
    {
        bool exists = false;
        foreach (Item _item in m_itemList)
        {
            if (_item.itemType == item.itemType)
            {
                // When types match, the existing entry absorbs the amount and the passed object is
                // never stored, so callers must not treat it as the inventory's entry.
                _item.amount += item.amount;
                exists = true;
            }
        }

        if (!exists) { m_itemList.Add(item); }

        OnItemListChanged?.Invoke(this, EventArgs.Empty);
    }

    public void RemoveItem(Item item)
    {
        Item itemRemove = null;
        foreach (Item _item in m_itemList)
        {
            if (_item.itemType == item.itemType)
            {
                _item.amount -= 1;
                itemRemove = _item;                
            }
        }
        if (itemRemove != null && itemRemove.amount <= 0)
        {
            m_itemList.Remove(itemRemove);
        }
        OnItemListChanged?.Invoke(this, EventArgs.Empty);
    }

    public List<Item> GetItemList()
    {
        // This returns the live list rather than a copy, so callers see later changes and share
        // its contents.
        return m_itemList;
    }
  
}
