/*
 * Checks the menu buttons. Each button press is expected to load its scene, the pause menu is
 * expected to restore time and music when it returns to start, and exit is expected to request a
 * quit.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// The StartMainMenu row shows that the start screen's own button reloads the start screen.
    /// </summary>
    [Theory]
    [InlineData("StartGame", "MainState")]
    [InlineData("StartControls", "ControlsScreen")]
    [InlineData("StartOptions", "OptionsScreen")]
    [InlineData("StartCredits", "CreditsScreen")]
    [InlineData("StartMainMenu", "StartScreen")]
    public void MainMenuButtonLoadsItsScene(string button, string scene)
    {
        TestGame.Start();
        Host.Run("press " + button);
        Assert.Equal(scene, TestGame.Scene);
    }

    [Theory]
    [InlineData("StartControls")]
    [InlineData("StartCredits")]
    public void ControlsAndCreditsReturnToStart(string button)
    {
        TestGame.Start();
        Host.Run("press " + button);
        Host.Run("press StartMainMenu");
        Assert.Equal("StartScreen", TestGame.Scene);
    }

    [Fact]
    public void PauseMenuReturnsToStartUnfrozenWithTheMusicPlaying()
    {
        // The game is paused before the main menu button is pressed, so the start screen must come
        // back with timeScale 1 and the jukebox playing.
        TestGame.Start("MainState");
        Host.Run("wait 5");
        Host.Run("esc");
        Host.Run("press StartMainMenu");
        Host.Run("wait 5");
        Assert.Equal("StartScreen", TestGame.Scene);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(GameObject.FindGameObjectWithTag("JukeBox").GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void EndMenuReturnsToStart()
    {
        TestGame.Start("EndScreen");
        Host.Run("press StartMainMenu");
        Assert.Equal("StartScreen", TestGame.Scene);
    }

    [Fact]
    public void ExitAsksToQuit()
    {
        TestGame.Start();
        Host.Run("press ExitGame");
        Assert.True(Engine.QuitRequested);
    }
}
