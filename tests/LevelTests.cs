/*
 * Checks level behavior in the main scene: pausing, the end of the dungeon, checkpoints, respawns
 * from pits and water, the switch and door, hidden rooms, harvestable flora and sound zones. Tests
 * place the player with TestGame.Place, advance frames with "wait", and read back positions,
 * health, scene names, Time.timeScale and logged audio clips. The respawn tests show that the last
 * checkpoint reached decides where the player reappears, and that damage on respawn depends on
 * what was entered.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.Tilemaps;
using Xunit;

public class LevelTests
{
    static Vector3 PlayerAt => TestGame.Player.transform.position;

    [Fact]
    public void EscapeOnTheGroundPausesAndAgainResumes()
    {
        TestGame.Start("MainState");
        AudioSource music = GameObject.FindGameObjectWithTag("JukeBox").GetComponent<AudioSource>();
        Host.Run("wait 5");
        // Fills all three slots so that the click after pausing could cast. The first entry
        // staying at 10 shows that clicks are ignored while paused.
        Host.Run("1 q");
        Host.Run("w");
        Host.Run("e");
        Host.Run("esc");
        Host.Run("click");
        Assert.Equal(10, TestGame.Player.GetComponent<Player>().Get<Inventory>("m_inventory").GetItemList()[0].amount);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(TestGame.Find("PauseMenu").activeSelf);
        Assert.False(music.isPlaying);
        Host.Run("esc");
        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain(Engine.Live(), g => g.name == "PauseMenu" && g.activeInHierarchy);
        Assert.True(music.isPlaying);
    }

    [Fact]
    public void ResumeButtonUndoesThePause()
    {
        TestGame.Start("MainState");
        Host.Run("wait 5");
        Host.Run("esc");
        // The resume button restores time and music the same way a second escape does.
        Host.Run("press ResumeGame");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(GameObject.FindGameObjectWithTag("JukeBox").GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void EscapeInTheAirIsIgnored()
    {
        TestGame.Start("MainState");
        Host.Run("wait 5");
        // Escape is pressed 10 frames after a jump, while the player is in the air, so the pause
        // is refused.
        Host.Run("jump");
        Host.Run("wait 10");
        Host.Run("esc");
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void ReachingTheEndShowsVictoryEvenAfterADeath()
    {
        TestGame.Start("MainState");
        // The static end state is set to Defeat first. Reaching the end must still load the end
        // screen with the finish title.
        Player.state = EndMenu.State.Defeat;
        TestGame.Place(37, 0.5f);
        Host.Run("right x30");
        Assert.Equal("EndScreen", TestGame.Scene);
        Host.Run("wait 1");
        Assert.Equal("You finished the Dungeon", TestGame.Find("Title").GetComponent<TextMeshProUGUI>().text);
    }

    [Fact]
    public void CheckpointCountsOnceAndBecomesTheRespawnPoint()
    {
        TestGame.Start("MainState");
        var manager = TestGame.Player.GetComponent<CheckPointManager>();
        // The first checkpoint is the start at (0, 1), and standing at x = 3 moves it to (3, 1).
        Assert.Equal(new Vector3(0, 1), manager.GetCheckPoint());
        TestGame.Place(3, 0.5f);
        Host.Run("wait 2");
        Assert.Equal(new Vector3(3, 1), manager.GetCheckPoint());
        // After the checkpoint is moved elsewhere, leaving and re-entering the x = 3 checkpoint
        // leaves it alone, since that checkpoint has already been counted.
        manager.SetCheckPoint(new Vector3(-1, 1));
        TestGame.Place(0, 0.5f);
        Host.Run("wait 2");
        TestGame.Place(3, 0.5f);
        Host.Run("wait 2");
        Assert.Equal(new Vector3(-1, 1), manager.GetCheckPoint());
    }

    [Fact]
    public void EndOfMapRespawnsWithDamage()
    {
        // Falling off the map at x = 28 returns the player to the start checkpoint at x ≈ 0.
        // Health drops from 4 to 3 and the damage clip plays.
        Player player = TestGame.Level();
        TestGame.Place(28, -3.5f);
        Host.Run("wait 1");
        Assert.Equal(0f, PlayerAt.x, 1);
        Assert.Equal(3, player.GetHealth());
        Assert.True(TestGame.Logged("clip player_damaged"));
    }

    [Fact]
    public void WaterRespawnsWithSilentDamage()
    {
        Player player = TestGame.Level();
        // The x = 3 checkpoint is touched first, so the water respawn returns there.
        TestGame.Place(3, 0.5f);
        Host.Run("wait 1");
        TestGame.Place(22.5f, -1.4f);
        Host.Run("wait 30");
        Assert.True(TestGame.Logged("clip environment_submerged"));
        Assert.True(TestGame.Logged("clip player_drowning"));
        // Drowning costs a heart (4 to 3) without the damage clip; the submerged and drowning
        // clips play instead.
        Assert.False(TestGame.Logged("clip player_damaged"));
        Assert.Equal(3f, PlayerAt.x, 1);
        Assert.Equal(3, player.GetHealth());
    }

    [Fact]
    public void EndofMapCheckMovesThePlayerToItsRespawnPoint()
    {
        TestGame.Start("MainState");
        TestGame.Place(31.5f, 0.5f);
        Host.Run("right x30");
        // Expects this log entry and a respawn before x = 5 after walking past x ≈ 31.5.
        Assert.True(TestGame.Logged("VLKjkla"));
        Assert.True(PlayerAt.x < 5);
    }

    [Fact]
    public void FInTheSwitchSlidesItsDoorUpAndBack()
    {
        TestGame.Start("MainState");
        Transform door = TestGame.Find("Door").transform;
        // At x = 6 the player stands in the switch, so the F prompt shows. Each press slides the
        // door between y 1.5 and 3 within 60 frames.
        TestGame.Place(6, 0.5f);
        Host.Run("wait 2");
        Assert.True(TestGame.Find("PressF").activeSelf);
        Host.Run("f");
        Host.Run("wait 60");
        Assert.Equal(3f, door.position.y, 1);
        Host.Run("f");
        Host.Run("wait 60");
        Assert.Equal(1.5f, door.position.y, 1);
    }

    [Fact]
    public void SwitchTurnedOffMidSlideClosesOnlyOnceTheDoorIsUp()
    {
        TestGame.Start("MainState");
        Transform door = TestGame.Find("Door").transform;
        TestGame.Place(6, 0.5f);
        Host.Run("wait 2");
        // The switch is turned off 10 frames into the rise. The door still reaches the top by
        // frame 38 and only then returns to 1.5.
        Host.Run("f");
        Host.Run("wait 10");
        Host.Run("f");
        Host.Run("wait 28");
        Assert.Equal(3f, door.position.y, 1);
        Host.Run("wait 40");
        Assert.Equal(1.5f, door.position.y, 1);
    }

    [Fact]
    public void FOutsideTheSwitchDoesNothing()
    {
        TestGame.Start("MainState");
        Host.Run("f");
        Host.Run("wait 60");
        Assert.False(TestGame.Find("Switch").GetComponent<Switch>().turned);
        Assert.Equal(1.5f, TestGame.Find("Door").transform.position.y, 3);
    }

    [Fact]
    public void HiddenRoomTilesStartHiddenAndEachEntryToggles()
    {
        TestGame.Start("MainState");
        // The hidden tiles start with alpha 0. Entering at x = 10.5 sets alpha to 255, and
        // entering a second time sets it back to 0, so each entry toggles.
        Tilemap tiles = GameObject.FindGameObjectWithTag("Hidden").GetComponent<Tilemap>();
        var cell = new Vector3Int(11, 2);
        Assert.Equal(0f, tiles.GetColor(cell).a);
        TestGame.Place(10.5f, 0.5f);
        Host.Run("wait 2");
        Assert.Equal(255f, tiles.GetColor(cell).a);
        TestGame.Place(0, 0.5f);
        Host.Run("wait 2");
        TestGame.Place(10.5f, 0.5f);
        Host.Run("wait 2");
        Assert.Equal(0f, tiles.GetColor(cell).a);
    }

    [Fact]
    public void FloraIsHarvestedOncePerBloomOnTheFacingSide()
    {
        // Standing at x = -4 harvests once: the clip plays, the light goes off, the sprite
        // changes, and a pickup appears at x ≈ -3.
        TestGame.Start("MainState");
        GameObject flora = TestGame.Find("Flora");
        TestGame.Place(-4, 0.5f);
        Host.Run("wait 3");
        Assert.Equal(1, TestGame.Count("clip flora_harvest"));
        Assert.False(flora.GetComponent<Light2D>().enabled);
        Assert.Equal("flora_harvested", flora.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(-3f, Pickups().Single().transform.position.x, 1);

        // Re-entering before the flora blooms again does not harvest it a second time.
        TestGame.Place(0, 0.5f);
        Host.Run("wait 2");
        TestGame.Place(-4, 0.5f);
        Host.Run("wait 2");
        Assert.Equal(1, TestGame.Count("clip flora_harvest"));

        // Walking left turns the player to face left, and 150 frames away let the flora bloom
        // again (light on). The next harvest drops its pickup at x ≈ -5, on the side the player
        // faces.
        Host.Run("left x2");
        TestGame.Place(0, 0.5f);
        Host.Run("wait 150");
        Assert.True(flora.GetComponent<Light2D>().enabled);
        TestGame.Place(-4, 0.5f);
        Host.Run("wait 3");
        Assert.Equal(2, TestGame.Count("clip flora_harvest"));
        Assert.Contains(Pickups(), p => Mathf.Abs(p.transform.position.x + 5) < 0.1f);
    }

    /// <summary>
    /// Only pickups left of x = 0 are counted, which keeps pickups from other parts of the level
    /// out.
    /// </summary>
    static GameObject[] Pickups() => Engine.Live().Where(g => g.name == "pfItemWorld(Clone)" && g.transform.position.x < 0).ToArray();

    [Fact]
    public void EnteringBirdSongPlaysABirdClip()
    {
        TestGame.Start("MainState");
        // The bird song zone is reached at x = 16.
        TestGame.Place(16, 0.5f);
        Host.Run("wait 2");
        Assert.True(TestGame.Logged("clip birds_chirping"));
    }
}
