/*
 * Checks the player's inventory, item pickups and drops, the inventory slot UI, and the Q/W/E item
 * slots that feed spell casting. Most tests start the main scene, drive input through Host.Run
 * commands (number keys, scroll, q/w/e, mouse, click), and read state back through the player's
 * inventory, the UI selection and the Item_Selector slots. Walking right from the start picks up
 * two frog legs, and several tests build on that fourth inventory entry. Casting consumes one of
 * each slotted item, which is how a slot's item can run out.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ItemTests
{
    /// <summary>
    /// The private inventory is read by field name on every access, so each test sees the inventory
    /// of the game it just started.
    /// </summary>
    static Inventory Inventory => TestGame.Player.GetComponent<Player>().Get<Inventory>("m_inventory");
    static Item Entry(Item.ItemType type) => Inventory.GetItemList().First(i => i.itemType == type);
    static UI_Inventory UI => TestGame.Find("UI_Inventory").GetComponent<UI_Inventory>();
    /// <summary>
    /// Only active clones of the slot template count, so the template and hidden slots are skipped.
    /// </summary>
    static GameObject[] Slots => Engine.Live().Where(g => g.name == "ItemSlotTemplate(Clone)" && g.activeInHierarchy).ToArray();
    /// <summary>
    /// The key is the slot letter, so "Q" finds Item_Q and its Item_img child.
    /// </summary>
    static Image Slot(string key) => TestGame.Find("Item_" + key).transform.Find("Item_img").GetComponent<Image>();

    [Fact]
    public void StartsWithTenEachOfThreeParts()
    {
        TestGame.Start("MainState");
        Host.Run("wait 1");
        // The start inventory holds three entries in this order, each with amount 10.
        Assert.Equal(new[] { Item.ItemType.CyclopsEye, Item.ItemType.BasiliskHead, Item.ItemType.MinotaurHoof }, Inventory.GetItemList().Select(i => i.itemType));
        Assert.All(Inventory.GetItemList(), i => Assert.Equal(10, i.amount));
    }

    [Fact]
    public void PickupMergesIntoTheInventoryAndVanishes()
    {
        TestGame.Start("MainState");
        Host.Run("wait 1");
        // The pickup is spawned just above the start point, where the player walks into it. Its 2
        // merge into the existing entry (10 + 2 = 12) instead of adding a fourth, and the pickup
        // object is destroyed, which Unity's bool conversion reports as false.
        ItemWorld pickup = ItemWorld.SpawnItemWorld(new Vector3(0, 0.5f), new Item { itemType = Item.ItemType.CyclopsEye, amount = 2 });
        Host.Run("wait 2");
        Assert.Equal(12, Entry(Item.ItemType.CyclopsEye).amount);
        Assert.False(pickup);
        Assert.True(TestGame.Logged("clip item_collected"));
        Assert.Equal(3, Inventory.GetItemList().Count);
    }

    [Fact]
    public void SlotUIShowsEachEntryWithItsAmount()
    {
        TestGame.Start("MainState");
        // Twelve steps right collect both frog legs, so a fourth slot shows FrogLeg 2.
        Host.Run("right x12");
        Host.Run("wait 2");
        string[] shown = Slots.Select(s => s.transform.Find("Item_Image").GetComponent<Image>().sprite.name + " " + s.transform.Find("Item_Text").GetComponent<TextMeshProUGUI>().text).ToArray();
        Assert.Equal(new[] { "CyclopsEye 10", "BasiliskHead 10", "MinotaurHoof 10", "FrogLeg 2" }, shown);
    }

    [Fact]
    public void NumberKeyScrollWheelAndClickSelect()
    {
        TestGame.Start("MainState");
        Host.Run("wait 1");
        // The number key picks the entry by its 1-based position in the list. Scrolling down then
        // moves to the third entry, and the later scroll up is expected to land on the first.
        Host.Run("2");
        Assert.Equal(Item.ItemType.BasiliskHead, UI.getSelcetedItem().itemType);
        Host.Run("scroll down");
        Assert.Equal(Item.ItemType.MinotaurHoof, UI.getSelcetedItem().itemType);
        Host.Run("scroll up");
        Assert.Equal(Item.ItemType.CyclopsEye, UI.getSelcetedItem().itemType);
        // Pressing the second slot button selects the second entry and shows the Selector.
        Host.Run("press ItemSlotTemplate(Clone) 2");
        Assert.Equal(Item.ItemType.BasiliskHead, UI.getSelcetedItem().itemType);
        Assert.True(TestGame.Find("Selector").activeSelf);
    }

    [Fact]
    public void DropItemLeavesAPickupBesideThePoint()
    {
        TestGame.Start("MainState");
        ItemWorld dropped = ItemWorld.DropItem(new Vector2(-2, 3), new Item { itemType = Item.ItemType.RedBerry, amount = 1 });
        // The drop lands 0.5 to the right of the given point, (-2, 3) becomes (-1.5, 3), and it is
        // pushed right at speed 1.
        Assert.Equal(new Vector3(-1.5f, 3), dropped.transform.position);
        Assert.Equal(1f, dropped.GetComponent<Rigidbody2D>().velocity.x);
        Assert.Equal("RedBerry", dropped.GetComponent<SpriteRenderer>().sprite.name);
    }

    /// <summary>Walks over the two frog legs beside the start and slots them in Q and W.</summary>
    static void SlotBothFrogLegsInQAndW()
    {
        // Entry 4 is the frog leg entry, amount 2, so Q and W each take one of them.
        TestGame.Start("MainState");
        Host.Run("right x12");
        Host.Run("wait 2");
        Host.Run("4");
        Host.Run("q");
        Host.Run("w");
    }

    [Fact]
    public void SlotsTakeTheSelectedItemOnlyWhileItsAmountAllows()
    {
        SlotBothFrogLegsInQAndW();
        // Q and W already use both frog legs (selectionCount 2 equals amount 2), so E is refused
        // and stays empty.
        Host.Run("e");
        Assert.Equal("FrogLeg", Slot("Q").sprite.name);
        Assert.Equal("FrogLeg_W", TestGame.Find("Effect_W").GetComponent<Image>().sprite.name);
        Assert.Null(Slot("E").sprite);
        Assert.True(TestGame.Logged("Item cannot be slotted in E"));
        Assert.Equal(2, Entry(Item.ItemType.FrogLeg).selectionCount);
    }

    [Fact]
    public void ASlotWhoseItemRanOutIsFreed()
    {
        SlotBothFrogLegsInQAndW();
        // E takes the cyclops eye. The cast then uses one item per slot, taking both frog legs, so
        // that entry reaches 0 and is removed. Q and W are cleared, while E keeps the eye.
        Host.Run("1");
        Host.Run("e");
        Host.Run("mouse 6 3");
        Host.Run("click");
        Assert.Null(Item_Selector.Instance.GetItems()[0]);
        Assert.Null(Item_Selector.Instance.GetItems()[1]);
        Assert.False(TestGame.Find("Item_Q").transform.Find("Item_img").gameObject.activeSelf);
        Assert.Equal(Item.ItemType.CyclopsEye, Item_Selector.Instance.GetItems()[2].itemType);
        Assert.DoesNotContain(Inventory.GetItemList(), i => i.itemType == Item.ItemType.FrogLeg);
    }

    [Fact]
    public void ScrollingUpFromAnEntryThatRanOutWrapsToTheFirst()
    {
        SlotBothFrogLegsInQAndW();
        Host.Run("1");
        Host.Run("e");
        // The selection moves off the first entry before the cast removes the frog leg entry.
        // Scrolling up afterwards must give the first entry without logging an error.
        Host.Run("scroll down");
        Host.Run("mouse 6 3");
        Host.Run("click");
        Host.Run("scroll up");
        Assert.Equal(Item.ItemType.CyclopsEye, UI.getSelcetedItem().itemType);
        Assert.False(TestGame.Logged("[error]"));
    }

    [Fact]
    public void ScrollingDownFromPastTheEndOrInAnEmptyInventoryStaysInTheList()
    {
        TestGame.Start("MainState");
        Host.Run("wait 1");
        Host.Run("scroll down");
        // Each call removes one item, so ten calls per type clear the first two entries. This
        // leaves the selection past the end of a one-entry list.
        foreach (Item.ItemType type in new[] { Item.ItemType.CyclopsEye, Item.ItemType.BasiliskHead })
            for (int i = 0; i < 10; i++) Inventory.RemoveItem(new Item { itemType = type });
        Host.Run("scroll down");
        Assert.False(TestGame.Logged("[error]"));
        // Empties the last entry too, so both scroll directions are run on an empty inventory.
        for (int i = 0; i < 10; i++) Inventory.RemoveItem(new Item { itemType = Item.ItemType.MinotaurHoof });
        Host.Run("scroll up");
        Host.Run("scroll down");
        Assert.False(TestGame.Logged("[error]"));
    }

    [Fact]
    public void CastingWithAnEmptySlotFlashesIt()
    {
        TestGame.Start("MainState");
        Host.Run("wait 1");
        // With only Q filled, the cast is refused. The empty W slot is flashed and the filled Q is
        // not.
        Host.Run("1");
        Host.Run("q");
        Host.Run("click");
        Assert.True(TestGame.Logged("Cannot cast a spell with less than three items."));
        Assert.True(TestGame.Find("Empty_W").activeSelf);
        Assert.DoesNotContain(Engine.Live(), g => g.name == "Empty_Q" && g.activeInHierarchy);
        // The flash is over after 60 frames, and the refused cast used no items.
        Host.Run("wait 60");
        Assert.DoesNotContain(Engine.Live(), g => g.name == "Empty_W" && g.activeInHierarchy);
        Assert.Equal(10, Entry(Item.ItemType.CyclopsEye).amount);
    }

    [Fact]
    public void InventoryMergesAddsAndRemovesOneAtATime()
    {
        // A new Inventory starts with the same three entries, so adding 3 cyclops eyes gives 13,
        // and MoonGrass becomes a fourth entry.
        Engine.Echo = false;
        var inventory = new Inventory();
        int changes = 0;
        inventory.OnItemListChanged += (s, e) => changes++;
        inventory.AddItem(new Item { itemType = Item.ItemType.CyclopsEye, amount = 3 });
        inventory.AddItem(new Item { itemType = Item.ItemType.MoonGrass, amount = 1 });
        Assert.Equal(13, inventory.GetItemList()[0].amount);
        Assert.Equal(4, inventory.GetItemList().Count);
        // The removal takes away one item whatever amount is passed, so 13 becomes 12.
        inventory.RemoveItem(new Item { itemType = Item.ItemType.CyclopsEye, amount = 5 });
        Assert.Equal(12, inventory.GetItemList()[0].amount);
        inventory.RemoveItem(new Item { itemType = Item.ItemType.MoonGrass });
        Assert.DoesNotContain(inventory.GetItemList(), i => i.itemType == Item.ItemType.MoonGrass);
        // Each of the two adds and two removes raises the change event once.
        Assert.Equal(4, changes);
    }
}
