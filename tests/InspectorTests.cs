/*
 * Checks the custom inspector output of game components as plain text lines, and checks the color
 * parsing of the inspector attributes. Each inspector test starts the main scene, picks a
 * component off a named object, and draws it. The test then looks for exact lines or field
 * prefixes: headers and separators carry an RGBA color and a size, a field line may carry a tint
 * or a disabled mark, and a field that is not drawn has no line at all. The attribute tests
 * construct attributes directly and compare the resulting color.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEditor;
using UnityEngine;
using Xunit;

public class InspectorTests
{
    /// <summary>
    /// The component is matched on its exact runtime type, so a subclass of the requested type
    /// would not be picked. The first such component on the named object is drawn.
    /// </summary>
    static List<string> Inspect(string name, System.Type type) => Inspector.Draw(TestGame.Find(name).GetComponents<Component>().First(c => c.GetType() == type));
    /// <summary>
    /// The trailing space in the prefix keeps a name from matching a longer one. For example,
    /// "field _resistance " does not match "field _resistanceDark = 100".
    /// </summary>
    static bool Shows(List<string> lines, string field) => lines.Any(l => l.StartsWith($"field {field} "));

    [Fact]
    public void BlackBoardShowsColoredHeadersSeparatorsAndOnlyTheResistValuesFlagged()
    {
        TestGame.Start("MainState");
        List<string> lines = Inspect("Frog", typeof(BlackBoard));
        Assert.Contains("label 'Typ of BlackBoard' RGBA(1.000, 1.000, 0.000, 1.000) size 12", lines);
        Assert.Contains("label 'Stats' RGBA(0.980, 0.980, 0.588, 1.000) size 12", lines);
        Assert.Contains("line RGBA(1.000, 1.000, 0.000, 1.000) height 2", lines);
        Assert.Contains("field _monsterType = Frog tint RGBA(0.000, 0.502, 0.000, 1.000)", lines);
        Assert.Contains("field _resistanceDark = 100", lines);
        Assert.False(Shows(lines, "_resistanceFire"));
        // Requires the first separator line to be drawn before the Stats header.
        Assert.True(Lines(lines, "line", "Stats"));
    }

    /// <summary>
    /// FindIndex gives -1 when nothing matches. If `first` is missing but `then` is present, the
    /// result is true. If both are missing, -1 &lt; -1 is false.
    /// </summary>
    static bool Lines(List<string> lines, string first, string then) =>
        lines.FindIndex(l => l.StartsWith(first)) < lines.FindIndex(l => l.Contains(then));

    [Fact]
    public void BoardTypeTwoHidesTheCombatStats()
    {
        TestGame.Start("MainState");
        // The board type is written by field name before drawing, so the inspector sees type 2.
        // That type drops the health, cooldown and distance fields but keeps movement speed.
        TestGame.Find("Frog").GetComponent<BlackBoard>().Set("_boardType", 2);
        List<string> lines = Inspect("Frog", typeof(BlackBoard));
        Assert.False(Shows(lines, "_maxHealth"));
        Assert.False(Shows(lines, "_attackCoolDown"));
        Assert.False(Shows(lines, "_minDistanceToPlayer"));
        Assert.True(Shows(lines, "_movementSpeed"));
    }

    [Fact]
    public void DoorShowsTheSwitchOnlyForTheSwitchMechanic()
    {
        TestGame.Start("MainState");
        List<string> switchDoor = Inspect("Door", typeof(Door));
        List<string> fireDoor = Inspect("FireDoor", typeof(Door));
        Assert.True(Shows(switchDoor, "m_Switch"));
        Assert.False(Shows(switchDoor, "element"));
        Assert.True(Shows(fireDoor, "element"));
        Assert.False(Shows(fireDoor, "m_Switch"));
    }

    [Fact]
    public void StatusEffectFlagsAreReadOnlyAndHideUnusedValues()
    {
        TestGame.Start("MainState");
        // Entry 1 of the status effect list is the damage-over-time effect. Its flag is drawn
        // read-only, and the slow value it does not use is left out.
        var burn = TestGame.Find("Brute").GetComponent<StatusEffectManagement>().Get<List<StatusEffectData>>("possibleStatusEffects")[1];
        List<string> lines = Inspector.Draw(burn);
        Assert.Contains("field isDamageOverTime = True (disabled)", lines);
        Assert.Contains("field damagePerTick = 1", lines);
        Assert.False(Shows(lines, "slowValue"));
    }

    [Fact]
    public void ColorCodesParseHexAndNamesInAnyCase()
    {
        // Color names are matched without regard to case. In "#ff8000", the 80 gives 128/255 ≈
        // 0.50196 for green.
        Assert.Equal(new Color(1, 1, 0), new InkAttribute("YeLLow").color);
        Assert.Equal(new Color(1, 0.5019608f, 0), new ColoredHeaderAttribute("t", "#ff8000").color);
        // A three-digit code doubles each digit: "#F80" becomes FF 88 00, and 0x88 = 136/255 ≈
        // 0.53333 for green.
        Assert.Equal(new Color(1, 0.53333336f, 0), new SeperatorAttribute("#F80").color);
        // An eight-digit code puts alpha last, so 80 there gives an alpha of 0.50196.
        Assert.Equal(new Color(1, 0, 0, 0.5019608f), new InkAttribute("#FF000080").color);
    }

    [Fact]
    public void UnparseableColorCodeKeepsWhite()
    {
        // A code without '#', plain text, or a five-digit code all leave the color at white.
        Assert.Equal(Color.white, new InkAttribute("3F3F3F").color);
        Assert.Equal(Color.white, new ColoredHeaderAttribute("t", "no color").color);
        Assert.Equal(Color.white, new SeperatorAttribute("#12345").color);
    }

    [Fact]
    public void ColorChannelsClampAndIntsScale()
    {
        // Float channels are clamped to 0..1. Int channels are taken over 255 and clamped, so 300
        // gives 1, -5 gives 0 and 128 gives about 0.502.
        Assert.Equal(new Color(1, 0, 0.5f), new InkAttribute(1.4f, -0.2f, 0.5f).color);
        Assert.Equal(new Color(1, 0, 0.5f), new ColoredHeaderAttribute("t", 1.4f, -0.2f, 0.5f).color);
        Assert.Equal(new Color(1, 0, 128 / 255f), new InkAttribute(300, -5, 128).color);
        Assert.Equal(new Color(1, 0, 128 / 255f), new SeperatorAttribute(300, -5, 128).color);
    }
}
