using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Build;

/// <summary>
/// The scenes in the build settings. Each is built when SceneManager loads it, with no messages
/// sent until it is complete.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// Keys must match the scene names exactly. A loaded scene with no entry here throws inside the
    /// sceneLoaded handler.
    /// </summary>
    static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>
    {
        { "StartScreen", StartScreen },
        { "ControlsScreen", ControlsScreen },
        { "CreditsScreen", CreditsScreen },
        { "OptionsScreen", OptionsScreen },
        { "EndScreen", EndScreen },
        { "MainState", MainState },
    };
    static bool installed;

    public static void Install()
    {
        // A second install would add a second handler and build each scene twice.
        if (installed) return;
        installed = true;
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (!builders.TryGetValue(scene.name, out Action build))
                throw new ArgumentException($"Scene '{scene.name}' is not in the build settings");
            build();
        };
    }

    static void StartScreen()
    {
        MainCamera();
        GameObject jukeBox = Obj("JukeBox", tag: "JukeBox");
        jukeBox.Add<AudioSource>();
        jukeBox.Add<AudioManager>().Set("sfxVolume", 1f).Set("jukeVolume", 0.5f);

        Transform canvas = Obj("Canvas", ui: true).transform;
        MainMenu menu = Obj("MainMenu", canvas, ui: true).Add<MainMenu>();
        Button("StartGame", menu.transform, menu.StartGame);
        Button("StartControls", menu.transform, menu.StartControls);
        Button("StartOptions", menu.transform, menu.StartOptions);
        Button("StartCredits", menu.transform, menu.StartCredits);
        Button("StartMainMenu", menu.transform, menu.StartMainMenu);
        Button("ExitGame", menu.transform, menu.ExitGame);

        var info = Text("InfoText", canvas, "Hover over the rune stone.");
        GameObject rune = Obj("RuneStone", null, 0, -2);
        rune.Add<BoxCollider2D>().size = new Vector2(2, 1);
        rune.Add<HoverText>().Set("infoText", info).Set("hoverMessage", "Spells are cast from three items: Q gives the element, W the path, E the shots.");
    }

    static void ControlsScreen()
    {
        // Only StartScreen and MainState call MainCamera. This screen and the other menus build no
        // camera.
        ControlsMenu menu = Obj("ControlsMenu", ui: true).Add<ControlsMenu>();
        Text("Controls", menu.transform, "Move: arrows, Jump: space, Slots: Q W E, Cast: left click, Parry: right click, Pause: Esc");
        Button("StartMainMenu", menu.transform, menu.StartMainMenu);
    }

    static void CreditsScreen()
    {
        CreditsMenu menu = Obj("CreditsMenu", ui: true).Add<CreditsMenu>();
        Text("Credits", menu.transform, "Made by the dungeon team.");
        Button("StartMainMenu", menu.transform, menu.StartMainMenu);
    }

    static void OptionsScreen()
    {
        GameObject menuObject = Obj("OptionsMenu", ui: true);
        Slider jukeBoxSlider = Obj("JukeBoxSlider", menuObject.transform, ui: true).Add<Slider>();
        Slider sfxSlider = Obj("SFXSlider", menuObject.transform, ui: true).Add<Slider>();
        OptionsMenu menu = menuObject.Add<OptionsMenu>()
            .Set("volumeSliderJukeBox", jukeBoxSlider)
            .Set("volumeValueJukeBox", Text("JukeBoxValue", menuObject.transform))
            .Set("volumeSliderSFX", sfxSlider)
            .Set("volumeValueSFX", Text("SFXValue", menuObject.transform))
            .Set("currentSong", Text("CurrentSong", menuObject.transform));
        // The slider's value is dropped. The menu was given both sliders.
        jukeBoxSlider.onValueChanged.AddListener(_ => menu.ChangeJukeBoxSliderValue());
        sfxSlider.onValueChanged.AddListener(_ => menu.ChangeSFXSliderValue());
        Button("PreviousSong", menuObject.transform, menu.PreviousSong);
        Button("NextSong", menuObject.transform, menu.NextSong);
        Button("StartMainMenu", menuObject.transform, menu.StartMainMenu);
    }

    static void EndScreen()
    {
        GameObject menuObject = Obj("EndMenu", ui: true);
        // Field names such as "titel" are passed as strings and must match the component's field
        // exactly.
        EndMenu menu = menuObject.Add<EndMenu>().Set("titel", Text("Title", menuObject.transform));
        Button("StartMainMenu", menuObject.transform, menu.StartMainMenu);
        Button("ExitGame", menuObject.transform, menu.ExitGame);
    }
}
