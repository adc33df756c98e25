/*
 * Checks music and sound effects through AudioManager and the AudioSource on the object tagged
 * JukeBox. Each test first calls TestGame.Start, then reads the song, the loop and play flags, SFX
 * volume clamping, the log line for a played clip, and what unknown song or clip names leave
 * unchanged. Music looks the jukebox up again on every use, so after a scene round trip it reads
 * whichever object holds the tag at that moment.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AudioTests
{
    static AudioSource Music => GameObject.FindGameObjectWithTag("JukeBox").GetComponent<AudioSource>();

    [Fact]
    public void StartupSongLoops()
    {
        TestGame.Start();
        Assert.Equal("Ancestors", Music.clip.name);
        Assert.True(Music.loop);
        Assert.True(Music.isPlaying);
    }

    [Fact]
    public void OneJukeBoxSurvivesReturnToStart()
    {
        TestGame.Start();
        GameObject first = GameObject.FindGameObjectWithTag("JukeBox");
        Host.Run("press StartCredits");
        Host.Run("press StartMainMenu");
        Host.Run("wait 1");
        GameObject[] boxes = GameObject.FindGameObjectsWithTag("JukeBox");
        Assert.Single(boxes);
        Assert.Same(first, boxes[0]);
        Assert.Same(first.GetComponent<AudioManager>(), AudioManager.GetInstance());
    }

    [Fact]
    public void SfxVolumeClampsToZeroAndOne()
    {
        TestGame.Start();
        AudioManager audio = AudioManager.GetInstance();
        audio.SetSFXVolume(1.5f);
        Assert.Equal(1f, audio.GetCurrentSFXVolume());
        // From 1, reducing by 3 would give -2; the expected 0 shows the lower clamp, just as 1.5
        // above came back as 1.
        audio.ReduceSFXVolume(3f);
        Assert.Equal(0f, audio.GetCurrentSFXVolume());
    }

    [Fact]
    public void NamedSfxPlaysAtSfxVolume()
    {
        TestGame.Start();
        AudioManager.GetInstance().SetSFXVolume(0.4f);
        AudioManager.GetInstance().PlaySFXAt("item_collected", Vector3.zero);
        Assert.True(TestGame.Logged("[audio] clip item_collected played at (0.00, 0.00, 0.00), volume 0.4"));
    }

    [Fact]
    public void UnknownNamesChangeNothing()
    {
        TestGame.Start();
        AudioManager audio = AudioManager.GetInstance();
        audio.SetSongName("No Such Song");
        Assert.Equal("Ancestors", audio.GetCurrentSong());
        audio.PlaySFXAt("no_such_clip", Vector3.zero);
        Assert.DoesNotContain(Engine.Output, l => l.Contains("[audio] clip"));
    }

    [Fact]
    public void SongChangeSwitchesTheClip()
    {
        TestGame.Start();
        AudioManager audio = AudioManager.GetInstance();
        audio.SetSongName("Dreamworld");
        audio.ChangeBackgroundLoop();
        Assert.Equal("Dreamworld", Music.clip.name);
        Assert.True(Music.isPlaying);
    }
}
