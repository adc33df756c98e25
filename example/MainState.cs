using System;
using CodeMonkey.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using static Build;

/// <summary>
/// The level. Ground runs from x -60 to 42 with its top at y 0: the enemies' arena lies left of a
/// fire door at x -6 and a low wall at x -10; the player starts at the respawn point at x 0 and finds, going right, a
/// checkpoint, a switch with its door, a hidden room, birdsong, a jump-through platform, a water
/// pit, a gap into the end of the map, a respawning block and the level's end at x 38.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// MainState sets this before anything else is built. Enemies, Spawner and ItemPrefab put their
    /// prefabs under it.
    /// </summary>
    static Transform prefabs;

    static void MainState()
    {
        // Prefabs live under an inactive holder: out of the running scene, their clones come alive.
        prefabs = Obj("Prefabs", active: false).transform;
        MainCamera(0, 2);

        // Centre x -19.5 and width 81 give ground from x -60 to 21, with its top at y 0.
        Box("Ground", -19.5f, -0.5f, 81, 1, "Terrain");
        // The pit floor spans x 21 to 24 with its top at y -2. The water set above it fills y -2
        // to 0.
        Box("PitFloor", 22.5f, -2.5f, 3, 1, "Terrain");
        Box("Ground2", 25.5f, -0.5f, 3, 1, "Terrain");
        // Ground2 ends at x 27 and Ground3 starts at 29, which leaves the gap above the EndOfMap
        // trigger at x 28.
        Box("Ground3", 35.5f, -0.5f, 13, 1, "Terrain");
        Box("LeftWall", -60.5f, 4, 1, 10, "Terrain");
        Box("ArenaWall", -10, 0.2f, 0.5f, 0.4f, "Terrain");
        Box("RightWall", 42.5f, 4, 1, 10, "Terrain");
        // The JumpThrough layer is in the player's ground mask, so the player can stand on this
        // platform.
        Box("Platform", 18, 2, 3, 0.2f, "JumpThrough");

        GameObject respawn = Obj("Respawn", null, 0, 1, tag: "Respawn");
        Box("Checkpoint", 3, 1, 1, 2, trigger: true, tag: "Checkpoint").Add<CheckPointTrigger>();
        Box("EndOfMap", 28, -4, 2, 2, trigger: true, tag: "EndOfMap");
        Box("Water", 22.5f, -1, 3, 2, "Water", trigger: true).Add<EnvironmentDamage>();
        // At y 0.25 and 0.5 high, the block sits on Ground3, from y 0 to 0.5.
        GameObject block = Box("EndofMapCheck", 33, 0.25f, 1, 0.5f);
        block.Add<EndofMapCheck>().Set("m_respawnPoint", respawn.transform);
        Box("EndCheck", 38, 1, 1, 2, trigger: true).Add<EndCheck>();

        GameObject lever = Box("Switch", 6, 0.5f, 2, 1, trigger: true);
        lever.WithSprite("switch_off");
        Obj("PressF", lever.transform, 0, 1).WithSprite("press_f");
        Switch toggle = lever.Add<Switch>().Set("m_OnSwitch", new Sprite("switch_on")).Set("m_OffSwitch", new Sprite("switch_off"));
        GameObject door = Box("Door", 8, 1.5f, 1, 3, "Terrain");
        door.WithSprite("door");
        door.Add<Door>().Set("mechanic", 0).Set("m_Switch", toggle);

        GameObject grid = Obj("Grid");
        grid.Add<Grid>();
        Obj("HiddenTiles", grid.transform, tag: "Hidden").Add<Tilemap>();
        HiddenRooms room = Box("HiddenRoom", 12, 2, 4, 4, trigger: true).Add<HiddenRooms>();
        // The entry spans x 10.25 to 10.75, just left of the room's edge at x 10. The door before
        // it spans x 7.5 to 8.5.
        Box("HiddenRoomEntry", 10.5f, 1, 0.5f, 2, trigger: true).Add<TriggerHiddenRoom>().Set("room", room);

        Box("BirdSong", 16, 1, 1, 2, trigger: true).Add<NaturClipTrigger>().Set("birds", true);
        Box("HealthPickup", -2, 0.5f, 0.5f, 0.5f, trigger: true).Add<HealthPickup>();

        // Built before ItemAssets, which takes its transform as pfItemWorld.
        GameObject pickup = ItemWorldPrefab();
        GameObject flora = Box("Flora", -4, 0.5f, 1, 1, trigger: true);
        flora.WithSprite("flora_blooming");
        flora.Add<Light2D>();
        flora.Add<Flora>().Set("harvestedFlora", new Sprite("flora_harvested")).Set("bloomingFlora", new Sprite("flora_blooming"))
            .Set("harvest", Spawner(prefabs, "FloraHarvest", Item.ItemType.RedBerry, 1)).Set("flyVelocity", 1f).Set("bloomTime", 3f).Set("blooming", true);
        Spawner(null, "ItemWorldSpawner", Item.ItemType.FrogLeg, 2, 1.5f, 0.5f);

        ItemAssets assets = Obj("ItemAssets").Add<ItemAssets>();
        assets.pfItemWorld = pickup.transform;
        // One prefab per item type, set on the ItemAssets field named after the type.
        foreach (Item.ItemType type in Enum.GetValues<Item.ItemType>())
            assets.Set(type.ToString(), ItemPrefab(type));

        // The player is built first because Spells is given it. Enemies runs last.
        Spells(Player(respawn), assets);
        Enemies();
    }

    static GameObject Player(GameObject respawn)
    {
        Transform hud = Obj("HUD", ui: true).transform;
        GameObject hearts = Obj("Hearts", hud, ui: true);
        // The hearts sit at x 60, 130, 200 and 270, all at y 940.
        for (int i = 0; i < 4; i++)
            Obj("Heart" + (i + 1), hearts.transform, 60 + 70 * i, 940, ui: true).Add<Image>();
        GameObject chargeFrame = Obj("ChargeBarFrame", hud, 960, 80, ui: true);
        chargeFrame.Add<Image>();
        Image chargeBar = Obj("ChargeBar", chargeFrame.transform, ui: true).Add<Image>();
        Obj("PlayerUI", hud, ui: true).Add<PlayerUI>().Set("m_ProgressBar", chargeBar);

        GameObject inventoryUI = Obj("UI_Inventory", hud, 100, 100, ui: true);
        GameObject slots = Obj("InventorySlotContainer", inventoryUI.transform, ui: true);
        // The template is inactive, so it is not shown among the slots.
        GameObject template = Obj("ItemSlotTemplate", slots.transform, active: false, ui: true);
        template.Add<Button_UI>();
        Obj("Item_Image", template.transform, ui: true).Add<Image>();
        Text("Item_Text", template.transform);
        Obj("Selector", inventoryUI.transform, ui: true).Add<Image>();
        UI_Inventory uiInventory = inventoryUI.Add<UI_Inventory>();

        GameObject selection = Obj("UI_Selection", hud, 960, 160, ui: true);
        foreach (string key in new[] { "Q", "W", "E" })
        {
            Obj("Effect_" + key, selection.transform, ui: true).Add<Image>();
            Obj("Item_img", Obj("Item_" + key, selection.transform, ui: true).transform, ui: true).Add<Image>();
            Obj("Empty_" + key, selection.transform, ui: true).Add<Image>();
        }

        GameObject player = Obj("Player", null, 0, 0.5f, tag: "Player", layer: "Player");
        player.Add<Rigidbody2D>();
        // The collider is 0.8 by 1, so GroundCheck at y -0.5 and CeilingCheck at 0.5 lie on its
        // bottom and top edges.
        player.Add<BoxCollider2D>().size = new Vector2(0.8f, 1);
        player.Add<Animator>();
        player.WithSprite("player").material = new Material("PlayerShield");
        Obj("PartSystem", player.transform).Add<ParticleSystem>();
        SpellComponent slotted = Obj("Spell", player.transform, active: false).Add<SpellComponent>();
        Transform groundCheck = Obj("GroundCheck", player.transform, 0, -0.5f).transform;
        Transform ceilingCheck = Obj("CeilingCheck", player.transform, 0, 0.5f).transform;
        // m_fullHearths gets the Hearts holder, whose children are the four heart images.
        player.Add<Player>().Set("m_uIinventory", uiInventory).Set("m_chargeBar", chargeBar).Set("m_fullHearths", hearts)
            .Set("m_respawnPoint", respawn).Set("m_InvisTime", 1.5f);
        player.Add<PlayerController>().Set("m_WhatIsGround", (LayerMask)LayerMask.GetMask("Terrain", "JumpThrough"))
            .Set("m_GroundCheck", groundCheck).Set("m_CeilingCheck", ceilingCheck);
        player.Add<PlayerMovement>();
        player.Add<CheckPointManager>();

        GameObject pauseMenu = Obj("PauseMenu", hud, ui: true);
        // The PauseMenu component is on the player. The menu object it shows is under the HUD.
        PauseMenu pause = player.Add<PauseMenu>().Set("menu", pauseMenu);
        Button("ResumeGame", pauseMenu.transform, pause.ResumeGame);
        Button("StartMainMenu", pauseMenu.transform, pause.StartMainMenu);
        Button("ExitGame", pauseMenu.transform, pause.ExitGame);

        Obj("ItemSelector").Add<Item_Selector>().Set("m_spellComponent", slotted).Set("UI_Selection", selection).Set("m_inventory", uiInventory);
        return player;
    }

    /// <summary>The pickup: a trigger to be collected through, and a solid box to rest on the ground.</summary>
    static GameObject ItemWorldPrefab()
    {
        GameObject pickup = Obj("pfItemWorld", prefabs, layer: "Items");
        pickup.Add<SpriteRenderer>();
        pickup.Add<Rigidbody2D>();
        pickup.Add<CircleCollider2D>().isTrigger = true;
        pickup.Add<BoxCollider2D>().size = new Vector2(0.4f, 0.4f);
        pickup.Add<ItemWorld>();
        return pickup;
    }

    static GameObject Spawner(Transform parent, string name, Item.ItemType type, int amount, float x = 0, float y = 0)
    {
        GameObject spawner = Obj(name, parent, x, y);
        spawner.Add<ItemWorldSpawner>().m_item = new Item { itemType = type, amount = amount };
        return spawner;
    }

    /// <summary>An item: its sprite, its spell properties, and the Q, W and E effect sprites as children 0, 1 and 2.</summary>
    static GameObject ItemPrefab(Item.ItemType type)
    {
        // The Q, W and E effects are created in that order as children 0, 1 and 2. Their sprite
        // names read like "FrogLeg_Q".
        GameObject item = Obj(type.ToString(), prefabs);
        item.WithSprite(type.ToString());
        item.Add<ItemProperties>();
        foreach (string key in new[] { "Q", "W", "E" })
            Obj("Effect_" + key, item.transform).WithSprite($"{type}_{key}");
        return item;
    }
}
