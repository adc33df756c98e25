/*
 * Checks spell casting from the three item slots and the flight paths. The element comes from the
 * Q slot item, the path from the W slot item, and the shot count from the E slot item. A click
 * takes one of each slotted item and draws spell objects from a pooled queue, which get them back
 * when a spell ends by lifetime or on terrain. The fire element can open the fire door, and the
 * meteorite item raises a spell's start height. The TrajectoryCalculator path functions are also
 * checked with worked values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SpellTests
{
    /// <summary>
    /// A flying spell is an active "Spell" object with a SpellComponent, which leaves out other
    /// objects of that name.
    /// </summary>
    static List<GameObject> Flying => Engine.Live().Where(g => g.name == "Spell" && g.activeInHierarchy && g.GetComponent<SpellComponent>() != null).ToList();
    /// <summary>
    /// Reads the size of the pool's private queue of unused spells by field name.
    /// </summary>
    static int Pooled => TestGame.Find("SpellPool").GetComponent<spellPool>().Get<Queue<GameObject>>("notInUse").Count;

    /// <summary>Slots inventory entries a, b and c into Q, W and E.</summary>
    static void Slot(int q, int w, int e)
    {
        TestGame.Start("MainState");
        Host.Run("wait 1");
        Host.Run($"{q} q");
        Host.Run($"{w} w");
        Host.Run($"{e} e");
    }

    [Fact]
    public void ClickFiresItemThreesShotsAlongItemTwosPathInItemOnesElement()
    {
        // CyclopsEye in Q makes the spell red, BasiliskHead in W gives the sine path, and
        // MinotaurHoof in E gives three shots. Each entry drops from 10 to 9.
        Slot(1, 2, 3);
        Host.Run("mouse 6 3");
        Host.Run("click");
        Assert.Single(Flying);
        Assert.Equal(new[] { 9, 9, 9 }, TestGame.Player.GetComponent<Player>().Get<Inventory>("m_inventory").GetItemList().Select(i => i.amount));
        GameObject spell = Flying[0];
        Assert.Equal(Color.red, spell.GetComponent<SpriteRenderer>().color);
        Assert.Equal(Color.red, spell.GetComponent<ParticleSystem>().colorGradient.colorKeys[0].color);
        Assert.Equal("FlySine", spell.GetComponent<SpellComponent>().Get<Delegate>("m_flight").Method.Name);
        // The aim angle matches the direction (6, 2.3), which is the mouse offset (6, 3) less 0.7
        // in y.
        Assert.Equal(Vector3.Angle(Vector3.right, new Vector3(6, 2.3f)), spell.GetComponent<ParticleSystem>().shapeAngle, 1);
        Host.Run("wait 26");
        // The shots follow at about 25-frame gaps: 2 by frame 26, 3 by frame 51, and none after.
        Assert.Equal(2, Flying.Count);
        Host.Run("wait 25");
        Assert.Equal(3, Flying.Count);
        Host.Run("wait 30");
        Assert.Equal(3, Flying.Count);
    }

    [Fact]
    public void SpellEndsAtItsLifetimeAndGoesBackToThePool()
    {
        Slot(1, 1, 1);
        Host.Run("mouse 0 9");
        Host.Run("click");
        // The pool holds 15 spells, and one cast takes one, leaving 14.
        Assert.Equal(14, Pooled);
        Host.Run("wait 70");
        // The spell lives between 70 and 80 frames. Ending by lifetime returns it to the pool
        // without a destruction effect.
        Assert.Single(Flying);
        Host.Run("wait 10");
        Assert.Empty(Flying);
        Host.Run("wait 20");
        Assert.Equal(15, Pooled);
        Assert.DoesNotContain(Engine.Live(), g => g.name == "SpellDestruction" && g.activeInHierarchy);
    }

    [Fact]
    public void SpellEndsOnTerrain()
    {
        Slot(1, 1, 1);
        // Aiming into the ground ends the spell within 10 frames and shows the destruction effect.
        Host.Run("mouse 0 -3");
        Host.Run("click");
        Host.Run("wait 10");
        Assert.Empty(Flying);
        Assert.True(TestGame.Find("SpellDestruction").activeSelf);
    }

    [Theory]
    [InlineData(1, true)]
    [InlineData(2, false)]
    public void FireDoorOpensOnlyForAFireSpell(int elementItem, bool opens)
    {
        // Item 1 is the fire element, which raises the fire door to 3. Item 2 leaves it at 1.5.
        Slot(elementItem, 1, 1);
        TestGame.Place(-4, 0.5f);
        Host.Run("mouse -8 0.7");
        Host.Run("click");
        Host.Run("wait 80");
        Assert.Equal(opens ? 3f : 1.5f, TestGame.Find("FireDoor").transform.position.y, 1);
    }

    [Fact]
    public void MeteoriteStartsFiveUnitsHigher()
    {
        Slot(1, 1, 1);
        Inventory inventory = TestGame.Player.GetComponent<Player>().Get<Inventory>("m_inventory");
        // MagmaBloom becomes entry 4 and is slotted in W. Aiming at y 0.7 starts the spell at 5.7,
        // five units up.
        inventory.AddItem(new Item { itemType = Item.ItemType.MagmaBloom, amount = 1 });
        Host.Run("4 w");
        Host.Run("mouse 6 0.7");
        Host.Run("click");
        Assert.Equal(5.7f, Flying[0].transform.position.y, 1);
    }

    [Fact]
    public void PathsFollowTheirCurves()
    {
        var path = new GameObject("Path").AddComponent<TrajectoryCalculator>();
        // A straight path returns (t, 0). The sine value at t = 0.1 is sin(1.5)·0.04, and the
        // second argument flips its sign.
        Assert.Equal(new Vector2(0.7f, 0), path.FlyStraight(0.7f));
        Assert.Equal(Mathf.Sin(1.5f) * 0.04f, path.FlySine(0.1f).y, 5);
        Assert.Equal(-Mathf.Sin(1.5f) * 0.04f, path.FlySine(0.1f, true).y, 5);
        // SwitchingLanes gives 0.15 at t = 0.1 and 0.05 at t = 0.2. ZigZag gives y 0.03 at both
        // 0.3 and 0.7, and x 0.07 at 0.7.
        Assert.Equal(0.15f, path.SwitchingLanes(0.1f).y, 5);
        Assert.Equal(0.05f, path.SwitchingLanes(0.2f).y, 5);
        Assert.Equal(0.03f, path.ZigZag(0.3f).y, 5);
        Assert.Equal(0.03f, path.ZigZag(0.7f).y, 5);
        Assert.Equal(0.07f, path.ZigZag(0.7f).x, 5);
    }
}
