/*
 * Tests how elements give status effects: each test restarts the main level through
 * TestGame.Start, so it begins from a fixed random seed, then drives an enemy through its
 * StatusEffectManagement. Results are read from the enemy's BlackBoard, its sprite material name
 * and its position while Host.Run waits pass frames. Give and Hits both call GiveStatus repeatedly
 * because a single call may not take.
 */
using UnityEngine;
using Xunit;

public class StatusEffectTests
{
    static BlackBoard Board(string name) => TestGame.Find(name).GetComponent<BlackBoard>();
    static string Look(string name) => TestGame.Find(name).GetComponent<SpriteRenderer>().material.name;

    /// <summary>Hits with the element until an effect takes; how many of the hits took, when tried that often.</summary>
    static int Hits(string enemy, DamageType element, int tries)
    {
        var effects = TestGame.Find(enemy).GetComponent<StatusEffectManagement>();
        int taken = 0;
        for (int i = 0; i < tries; i++)
        {
            effects.GiveStatus(element);
            // Setting the status back to Normal after each success lets every later try be counted
            // on its own.
            if (Board(enemy).status != StatusEffect.Normal) { taken++; Board(enemy).status = StatusEffect.Normal; }
        }
        return taken;
    }

    static StatusEffect Give(string enemy, DamageType element)
    {
        var effects = TestGame.Find(enemy).GetComponent<StatusEffectManagement>();
        // The loop stops at the first try that takes, or after 200 tries, in which case Normal is
        // returned.
        for (int i = 0; i < 200 && Board(enemy).status == StatusEffect.Normal; i++) effects.GiveStatus(element);
        return Board(enemy).status;
    }

    [Theory]
    [InlineData(DamageType.fire, StatusEffect.Burn)]
    [InlineData(DamageType.water, StatusEffect.Slow)]
    [InlineData(DamageType.air, StatusEffect.Slow)]
    [InlineData(DamageType.earth, StatusEffect.Spellbound)]
    [InlineData(DamageType.dark, StatusEffect.Poison)]
    [InlineData(DamageType.holy, StatusEffect.Paralyzed)]
    public void EachElementGivesItsEffect(DamageType element, StatusEffect effect)
    {
        TestGame.Start("MainState");
        Assert.Equal(effect, Give("Brute", element));
    }

    [Fact]
    public void ResistanceToAnElementLowersItsChance()
    {
        TestGame.Start("MainState");
        // Both runs use the same Frog, and dark runs first; with the fixed seed the counts repeat
        // from run to run. The ranges expect about 25–42% for holy but only about 3–13% for dark.
        int dark = Hits("Frog", DamageType.dark, 600);
        int holy = Hits("Frog", DamageType.holy, 600);
        Assert.InRange(holy, 150, 250);
        Assert.InRange(dark, 20, 80);
    }

    [Theory]
    [InlineData(StatusEffect.Burn, 55, "Burned")]
    [InlineData(StatusEffect.Poison, 105, "Poison")]
    public void DamageOverTimeTicks(StatusEffect effect, int frames, string look)
    {
        TestGame.Start("MainState");
        Board("Brute").status = effect;
        Host.Run("wait 5");
        Assert.Equal(look, Look("Brute"));
        // The health checks bracket the tick: for Burn with 55, health is read at frame 50 (still
        // 3) and at frame 60 (2).
        Host.Run($"wait {frames - 10}");
        Assert.Equal(3f, Board("Brute").health);
        Host.Run("wait 10");
        Assert.Equal(2f, Board("Brute").health);
    }

    [Fact]
    public void SlowLowersSpeedAndGivesItBack()
    {
        TestGame.Start("MainState");
        Assert.Equal(StatusEffect.Slow, Give("Brute", DamageType.water));
        Host.Run("wait 2");
        Assert.Equal(1f, Board("Brute").movementSpeed);
        // A fire status given while the enemy is slowed must leave both the lowered speed and the
        // slowed look in place.
        TestGame.Find("Brute").GetComponent<StatusEffectManagement>().GiveStatus(DamageType.fire);
        Host.Run("wait 2");
        Assert.Equal(1f, Board("Brute").movementSpeed);
        Assert.Equal("SlowedSnow", Look("Brute"));
        // Roughly 104 frames after the slow began, speed and material are restored.
        Host.Run("wait 100");
        Assert.Equal(2f, Board("Brute").movementSpeed);
        Assert.Equal("Original", Look("Brute"));
    }

    [Theory]
    [InlineData(DamageType.holy, "Paralyzed", false)]
    [InlineData(DamageType.earth, "Spellbound", true)]
    public void ParalysisAndSpellbindingStopTheEnemyUntilTheyEnd(DamageType element, string look, bool canAttack)
    {
        TestGame.Start("MainState");
        Give("Brute", element);
        Host.Run("wait 2");
        // The position is taken once the effect holds, so the later comparison shows the enemy
        // never moved.
        Vector3 at = TestGame.Find("Brute").transform.position;
        Assert.False(Board("Brute").canMove);
        Assert.Equal(canAttack, Board("Brute").canAttack);
        Assert.Equal(look, Look("Brute"));
        Host.Run("wait 60");
        Assert.Equal(at.x, TestGame.Find("Brute").transform.position.x);
        // By about 112 frames the effect has ended and both flags are true again.
        Host.Run("wait 50");
        Assert.True(Board("Brute").canMove);
        Assert.True(Board("Brute").canAttack);
    }
}
