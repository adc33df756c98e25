using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests
{
    static GameObject Enemy(string name) => TestGame.Find(name);
    static BlackBoard Board(string name) => Enemy(name).GetComponent<BlackBoard>();
    static Player ThePlayer => TestGame.Player.GetComponent<Player>();
    /// <summary>
    /// Only active objects count, so spells waiting inactive in the pool are left out.
    /// </summary>
    static IEnumerable<GameObject> EnemySpells => Engine.Live().Where(g => g.activeInHierarchy && g.GetComponent<EnemySpellScript>() != null);
    static int Pooled => TestGame.Find("EnemySpellPool").GetComponent<enemySpellPool>().Get<Queue<GameObject>>("notInUse").Count;

    /// <summary>Runs frames until the condition holds, at most the given number.</summary>
    static bool Until(System.Func<bool> condition, int frames = 300)
    {
        // The condition is tested before each frame and once more after the loop, so a condition
        // already true runs no frame, and one that becomes true on the last allowed frame still
        // returns true.
        for (int i = 0; i < frames && !condition(); i++) Host.Run("");
        return condition();
    }

    [Fact]
    public void RightClickParriesForASecondThenCoolsDown()
    {
        TestGame.Level();
        // Read once: the renderer's material getter returns the same stored object each time, so
        // later _ShieldActive changes show through this reference.
        Material shield = TestGame.Player.GetComponent<SpriteRenderer>().material;
        Host.Run("rclick");
        Assert.True(ThePlayer.m_parry);
        Assert.Equal(1, shield.GetInt("_ShieldActive"));
        Host.Run("wait 52");
        Assert.False(ThePlayer.m_parry);
        Assert.Equal(0, shield.GetInt("_ShieldActive"));
        // A right-click after the parry has ended, while it is still cooling down, leaves parry
        // off. Only after the further "wait 80" does a right-click turn it on again.
        Host.Run("rclick");
        Assert.False(ThePlayer.m_parry);
        Host.Run("wait 80");
        Host.Run("rclick");
        Assert.True(ThePlayer.m_parry);
    }

    [Fact]
    public void ParriedEnemySpellTurnsBackAndHurtsAnEnemy()
    {
        TestGame.Level();
        GameObject brute = Enemy("Brute");
        TestGame.Place(brute.transform.position.x + 1.3f, 0.5f);
        Host.Run("rclick");
        enemySpellPool.Instance.CastSpell(brute, null, TestGame.Player.transform.position);
        EnemySpellScript spell = EnemySpells.Single().GetComponent<EnemySpellScript>();
        Assert.True(Until(() => spell.m_parried, 30));
        enemySpellPool.Instance.CastSpell(Enemy("Caster"), null, Enemy("Caster").transform.position + new Vector3(0, 20));
        // Below 3 means the Brute lost health: 3 is what HitAndHealFlash reads after one point of
        // damage and one of healing.
        Assert.True(Until(() => Board("Brute").health < 3, 30));
        Assert.False(spell.gameObject.activeSelf);
    }

    [Fact]
    public void EnemyWandersWhileThePlayerIsOutOfSight()
    {
        TestGame.Level();
        Assert.Equal(EnemyState.Wander, Board("Frog").enemyState);
        // Passes only if the Frog's x is no longer exactly -12 when Level returns.
        Assert.NotEqual(-12f, Enemy("Frog").transform.position.x);
    }

    [Theory]
    [InlineData(2.5f)]
    [InlineData(-1.2f)]
    public void MeleeEnemyChasesAndStrikesOnThePlayersSide(float side)
    {
        TestGame.Level();
        Transform brute = Enemy("Brute").transform;
        float start = brute.position.x;
        TestGame.Place(start + side, 0.5f);
        Assert.True(Until(() => Engine.Live().Any(g => g.name == "MeleeHitbox(Clone)")));
        GameObject hitbox = Engine.Live().First(g => g.name == "MeleeHitbox(Clone)");
        Assert.Equal(side > 0, hitbox.transform.position.x > brute.position.x);
        Assert.Equal(side > 0, hitbox.GetComponent<SpriteRenderer>().flipX);
        Assert.True(TestGame.Logged("clip default_attack"));
        // Only the 2.5 case checks movement; with the player 1.2 to the left, the Brute's x is not
        // tested. The hitbox side and flipX both follow the sign of side: true for 2.5, false for
        // -1.2.
        if (side > 1.5f) Assert.True(brute.position.x > start);
        // One chase jump per cooldown: its sideways push is not added frame after frame.
        Assert.True(Mathf.Abs(brute.GetComponent<Rigidbody2D>().velocity.x) < 0.5f);
    }

    [Fact]
    public void ChaseAndFleeStopAtAWall()
    {
        TestGame.Level();
        TestGame.Place(-9.25f, 0.5f);
        Host.Run("wait 100");
        Assert.True(Enemy("Frog").transform.position.x < -10.9f);
        TestGame.Level();
        Transform caster = Enemy("Caster").transform;
        // The player stands 1.7 units to the Caster's right, close enough to make it flee, as the
        // next test shows at 1.5. Its x still rounding to -59.20 after 30 frames shows it is held
        // there instead of moving on.
        caster.position = new Vector3(-59.2f, 0.5f);
        TestGame.Place(-57.5f, 0.5f);
        Host.Run("wait 30");
        Assert.Equal(EnemyState.Flee, Board("Caster").enemyState);
        Assert.Equal(-59.2f, caster.position.x, 2);
    }

    [Fact]
    public void RangedEnemyFleesWhenCloseAndCastsWhenNot()
    {
        TestGame.Level();
        Transform caster = Enemy("Caster").transform;
        float start = caster.position.x;
        // At 1.5 units the Caster must flee more than 0.5 left within 20 frames without casting.
        // Once the player is 5 units from its new position, it switches to RangedAttack and one
        // spell is in flight.
        TestGame.Place(start + 1.5f, 0.5f);
        Host.Run("wait 20");
        Assert.Equal(EnemyState.Flee, Board("Caster").enemyState);
        Assert.True(caster.position.x < start - 0.5f);
        Assert.Empty(EnemySpells);
        TestGame.Place(caster.position.x + 5, 0.5f);
        Host.Run("wait 5");
        Assert.Equal(EnemyState.RangedAttack, Board("Caster").enemyState);
        Assert.Single(EnemySpells);
    }

    [Fact]
    public void HitAndHealFlash()
    {
        TestGame.Level();
        SpriteRenderer look = Enemy("Brute").GetComponent<SpriteRenderer>();
        BaseEnemyAi ai = Enemy("Brute").GetComponent<BaseEnemyAi>();
        ai.DealDamage(1);
        Assert.Equal(Color.red, look.color);
        Assert.True(TestGame.Logged("clip default_damaged"));
        Host.Run("wait 70");
        Assert.Equal(Color.white, look.color);
        ai.Heal(1);
        // Healing flashes cyan, red 0, green 1, blue 1, where damage flashed red and faded back to
        // white by "wait 70".
        Assert.Equal(new Color(0, 1, 1, 1), look.color);
        Assert.Equal(3f, Board("Brute").health);
    }

    [Fact]
    public void DeathDissolvesEndsInDieAndDropsLoot()
    {
        TestGame.Level();
        GameObject frog = Enemy("Frog");
        Vector3 at = frog.transform.position;
        frog.GetComponent<BaseEnemyAi>().DealDamage(3);
        Assert.Equal("Disolve", frog.GetComponent<SpriteRenderer>().material.name);
        Assert.True(frog.GetComponent<ParticleSystem>().isPlaying);
        Assert.True(TestGame.Logged("clip frog_death"));
        Host.Run("wait 45");
        // After 45 frames the dissolve has advanced past 0.4 and the state is TPose; 50 more
        // frames and the object is destroyed, which the Object truth test below reports as false.
        Assert.True(frog.GetComponent<SpriteRenderer>().material.GetFloat("_Threshold") > 0.4f);
        Assert.Equal(EnemyState.TPose, frog.GetComponent<BlackBoard>().enemyState);
        Host.Run("wait 50");
        Assert.False(frog);
        GameObject[] loot = Engine.Live().Where(g => g.name == "pfItemWorld(Clone)" && Mathf.Abs(g.transform.position.x - at.x) < 1.5f).ToArray();
        // Loot counts only item objects within 1.5 units of where the Frog died, and one or two
        // must be there.
        Assert.InRange(loot.Length, 1, 2);
    }

    [Fact]
    public void EnemySpellFliesAtThePlayerHurtsAndGoesBackToThePool()
    {
        Player player = TestGame.Level();
        Transform caster = Enemy("Caster").transform;
        TestGame.Place(caster.position.x + 6, 0.5f);
        Assert.True(Until(() => EnemySpells.Any()));
        GameObject spell = EnemySpells.First();
        // The pool holds 10 spells, as the next test checks after each return, so one in flight
        // leaves 9.
        Assert.Equal(9, Pooled);
        Assert.True(spell.GetComponent<EnemySpellScript>().m_spellWarningImage.activeSelf);
        Host.Run("wait 10");
        Assert.True(spell.transform.position.x > caster.position.x);
        Assert.True(Until(() => player.GetHealth() < 4, 100));
        Assert.False(spell.activeSelf);
        Host.Run("wait 20");
        // The pool queues the spell's parent object, not the object carrying EnemySpellScript, so
        // the check looks one level up.
        Assert.Contains(spell.transform.parent.gameObject, TestGame.Find("EnemySpellPool").GetComponent<enemySpellPool>().Get<Queue<GameObject>>("notInUse"));
    }

    [Fact]
    public void EnemySpellEndsOnTerrainAndAtItsLifetime()
    {
        TestGame.Level();
        GameObject caster = Enemy("Caster");
        // Every pooled spell ends on terrain once, and the first one a second time.
        for (int i = 0; i < 11; i++)
        {
            // Aimed 1 unit right and 5 down, so it reaches terrain. Within 20 frames no spell is
            // active and a SpellDestruction object is showing; 15 frames later all 10 are back in
            // the pool.
            enemySpellPool.Instance.CastSpell(caster, null, caster.transform.position + new Vector3(1, -5));
            Host.Run("wait 20");
            Assert.Empty(EnemySpells);
            Assert.Contains(Engine.Live(), g => g.name == "SpellDestruction" && g.activeInHierarchy);
            Host.Run("wait 15");
            Assert.Equal(10, Pooled);
        }
        // Aimed 20 units up, so it meets no terrain. Still active after "wait 90" and gone after
        // 20 more frames, so its lifetime ends in between.
        enemySpellPool.Instance.CastSpell(caster, null, caster.transform.position + new Vector3(0, 20));
        Host.Run("wait 90");
        Assert.Single(EnemySpells);
        Host.Run("wait 20");
        Assert.Empty(EnemySpells);
        Assert.Equal(10, Pooled);
    }

    [Fact]
    public void WarningMarkerShowsUntilTheSpellComesOnScreen()
    {
        TestGame.Start("MainState");
        Host.Run("wait 1");
        var caster = new GameObject("Above");
        caster.transform.position = new Vector3(0, 6);
        // The caster is 6 units up and the target is at 0.5, so the spell starts off screen. Its
        // warning marker must still show after 2 frames and be hidden after 20 more.
        enemySpellPool.Instance.CastSpell(caster, null, new Vector3(0, 0.5f));
        EnemySpellScript spell = EnemySpells.First().GetComponent<EnemySpellScript>();
        Assert.True(spell.m_spellWarningImage.activeSelf);
        Host.Run("wait 2");
        Assert.True(spell.m_spellWarningImage.activeSelf);
        Host.Run("wait 20");
        Assert.False(spell.m_spellWarningImage.activeSelf);
    }

    [Fact]
    public void ShowcaseFillsEmptySlotsOnly()
    {
        TestGame.Start("MainState");
        Transform[] slots = { TestGame.Find("Slot1").transform, TestGame.Find("Slot2").transform, TestGame.Find("Slot3").transform };
        // Each of the three slots holds at most one child, at least two are filled, and every
        // child carries a BlackBoard. A slot with two children would mean an enemy was added to a
        // slot that was already filled.
        Assert.All(slots, s => Assert.True(s.childCount <= 1));
        Assert.InRange(slots.Sum(s => s.childCount), 2, 3);
        Assert.All(slots.Where(s => s.childCount == 1), s => Assert.NotNull(s.GetChild(0).GetComponent<BlackBoard>()));
    }

    [Fact]
    public void PatrolTurnsAtTheWallAndAtTheLedge()
    {
        TestGame.Start("MainState");
        Transform guard = Enemy("Guard").transform;
        Host.Run("");
        Assert.True(guard.GetComponent<SpriteRenderer>().flipX);
        float min = guard.position.x, max = guard.position.x;
        for (int i = 0; i < 300; i++)
        {
            Host.Run("");
            min = Mathf.Min(min, guard.position.x);
            max = Mathf.Max(max, guard.position.x);
        }
        // Over 300 frames the guard's x must reach about -38 and about -43, each within 0.2: its
        // two turning points. Its y rounding to 3.0 shows it stayed on its platform.
        Assert.Equal(-38f, max, 0.2f);
        Assert.Equal(-43f, min, 0.2f);
        Assert.Equal(3f, guard.position.y, 1);
    }
}
