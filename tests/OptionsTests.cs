/*
 * Checks the options screen opened from the start menu: volume labels as percentages, sliders that
 * set the AudioManager volumes, and song buttons that change the jukebox clip and its label.
 */
using TMPro;
using UnityEngine;
using Xunit;

public class OptionsTests
{
    static string Text(string name) => TestGame.Find(name).GetComponent<TextMeshProUGUI>().text;
    static string Clip => GameObject.FindGameObjectWithTag("JukeBox").GetComponent<AudioSource>().clip.name;

    [Fact]
    public void ShowsVolumesAsPercentAndTheSong()
    {
        TestGame.Start();
        Host.Run("press StartOptions");
        // The defaults are a jukebox volume of 0.5 and an SFX volume of 1.
        Assert.Equal("50%", Text("JukeBoxValue"));
        Assert.Equal("100%", Text("SFXValue"));
        Assert.Equal("Ancestors", Text("CurrentSong"));
    }

    [Fact]
    public void SlidersSetTheVolumes()
    {
        TestGame.Start();
        Host.Run("press StartOptions");
        Host.Run("slide JukeBoxSlider 0.25");
        // The label drops the fraction rather than rounding, so 0.756 shows as 75% while the
        // stored volume stays 0.756.
        Host.Run("slide SFXSlider 0.756");
        Assert.Equal(0.25f, AudioManager.GetInstance().GetCurrentJukeBoxVolume());
        Assert.Equal("25%", Text("JukeBoxValue"));
        Assert.Equal(0.756f, AudioManager.GetInstance().GetCurrentSFXVolume());
        Assert.Equal("75%", Text("SFXValue"));
    }

    [Fact]
    public void NextAndPreviousCycleTheThreeSongs()
    {
        TestGame.Start();
        Host.Run("press StartOptions");
        // Three songs cycle: Next from the last wraps to Ancestors, and Previous from Ancestors
        // wraps back to Dreamworld.
        Host.Run("press NextSong");
        Assert.Equal("Distance Land", Clip);
        Host.Run("press NextSong");
        Assert.Equal("Dreamworld", Clip);
        Host.Run("press NextSong");
        Assert.Equal("Ancestors", Text("CurrentSong"));
        Host.Run("press PreviousSong");
        Assert.Equal("Dreamworld", Text("CurrentSong"));
        Assert.Equal("Dreamworld", Clip);
    }
}
