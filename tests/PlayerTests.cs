/*
 * Checks player movement, jumping, falling, platforms, health and death. Tests drive input through
 * Host.Run and read the Rigidbody2D, the PlayerController, the Animator flags and the heart UI
 * objects. The health tests start from 4 hearts and show that a hit grants a period of
 * invulnerability, that pickups heal up to 4, and that 0 health ends in the defeat screen.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests
{
    static Rigidbody2D Body => TestGame.Player.GetComponent<Rigidbody2D>();
    static PlayerController Controller => TestGame.Player.GetComponent<PlayerController>();
    /// <summary>
    /// Hearts are found by name among live objects, including inactive ones, so a hidden heart can
    /// still be checked.
    /// </summary>
    static GameObject Heart(int n) => Engine.Live().First(g => g.name == "Heart" + n);

    [Fact]
    public void AxisMovesThePlayerAndTurnsItsFacing()
    {
        TestGame.Start("MainState");
        Host.Run("right x20");
        Assert.True(TestGame.Player.transform.position.x > 1);
        Assert.True(Controller.GetFacingRight());
        // The idle flag is checked on each of the 60 left steps, so it must stay off for the whole
        // walk.
        for (int i = 0; i < 60; i++)
        {
            Host.Run("left");
            Assert.False(TestGame.Player.GetComponent<Animator>().GetBool("isIdle"));
        }
        Assert.True(TestGame.Player.transform.position.x < 0);
        Assert.False(Controller.GetFacingRight());
        Assert.True(TestGame.Player.GetComponent<Animator>().GetBool("left"));
    }

    [Fact]
    public void JumpsOnlyFromTheGroundAndLandingIsReported()
    {
        TestGame.Start("MainState");
        Host.Run("wait 5");
        int landings = 0;
        // The listener is added after 5 frames, so the first landing at scene start is not
        // counted.
        Controller.OnLandEvent.AddListener(() => landings++);
        Host.Run("jump");
        Host.Run("wait 2");
        Assert.True(Body.velocity.y > 5);
        Host.Run("wait 30");
        float before = Body.velocity.y;
        // The second jump, made in the air, must not add upward speed: velocity keeps falling, and
        // only one landing is reported.
        Host.Run("jump");
        Host.Run("wait 1");
        Assert.True(Body.velocity.y < before);
        Host.Run("wait 100");
        Assert.True(Controller.IsPlayerGrounded());
        Assert.Equal(1, landings);
    }

    [Fact]
    public void FallingSetsTheAnimatorFlag()
    {
        TestGame.Start("MainState");
        TestGame.Place(0, 6);
        Host.Run("wait 20");
        Assert.True(TestGame.Player.GetComponent<Animator>().GetBool("isFalling"));
    }

    [Fact]
    public void JumpThroughPlatformIsPassedFromBelowAndStoodOn()
    {
        TestGame.Start("MainState");
        // At x = 18 the player jumps up through the platform from below and ends standing on it at
        // y ≈ 2.6.
        TestGame.Place(18, 0.5f);
        Host.Run("wait 5");
        Host.Run("jump");
        Host.Run("wait 120");
        Assert.Equal(2.6f, TestGame.Player.transform.position.y, 1);
        Assert.True(Controller.IsPlayerGrounded());
    }

    [Fact]
    public void DamageCostsAHeartThenGrantsInvulnerability()
    {
        Player player = TestGame.Level();
        player.TakeDamage();
        // The second hit comes during the invulnerability after the first, so health goes 4 to 3
        // and not to 2.
        player.TakeDamage();
        Assert.Equal(3, player.GetHealth());
        Assert.True(TestGame.Logged("clip player_damaged"));
        Host.Run("wait 100");
        // After 100 frames the fourth heart is hidden and invulnerability has ended, so the next
        // hit costs another heart.
        Assert.False(Heart(4).activeSelf);
        player.TakeDamage();
        Assert.Equal(2, player.GetHealth());
    }

    [Fact]
    public void PickupHealsBelowFourAndStaysAtFour()
    {
        Player player = TestGame.Level();
        // At full health the pickup at x = -2 leaves health at 4 and stays active.
        TestGame.Place(-2, 0.5f);
        Host.Run("wait 2");
        Assert.Equal(4, player.GetHealth());
        Assert.True(TestGame.Find("HealthPickup").activeSelf);

        TestGame.Place(0, 0.5f);
        player.TakeDamage();
        // The wait lets invulnerability end before the second visit. The pickup then heals 3 to 4,
        // restores the white fourth heart, and is deactivated.
        Host.Run("wait 100");
        TestGame.Place(-2, 0.5f);
        Host.Run("wait 60");
        Assert.Equal(4, player.GetHealth());
        Assert.True(Heart(4).activeSelf);
        Assert.Equal(Color.white, Heart(4).GetComponent<Image>().color);
        Assert.False(Engine.Live().First(g => g.name == "HealthPickup").activeSelf);
    }

    [Fact]
    public void ZeroHealthPlaysDeathAndShowsDefeat()
    {
        Player player = TestGame.Level();
        // Health is set to 1 by field name, so one hit reaches 0.
        player.Set("m_health", 1);
        player.TakeDamage();
        Host.Run("wait 1");
        Assert.True(TestGame.Logged("clip player_death"));
        Host.Run("wait 30");
        Assert.Equal("EndScreen", TestGame.Scene);
        Assert.Equal("You got yourself killed", TestGame.Find("Title").GetComponent<TMPro.TextMeshProUGUI>().text);
    }

    [Fact]
    public void FallingBelowMinusTwentyRespawns()
    {
        TestGame.Start("MainState");
        // Any point below y = -20 respawns the player at the start checkpoint.
        TestGame.Place(50, -21);
        Host.Run("wait 1");
        Assert.Equal(0f, TestGame.Player.transform.position.x, 1);
        Assert.True(TestGame.Player.transform.position.y > 0);
    }
}
