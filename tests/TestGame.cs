using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's game afresh, as the program does, with a fixed random seed.</summary>
public static class TestGame
{
    public static void Start(string scene = "StartScreen")
    {
        Engine.Reset();
        Engine.Echo = false;
        Random.InitState(1);
        Scenes.Install();
        SceneManager.LoadScene("StartScreen");
        if (scene != "StartScreen") SceneManager.LoadScene(scene);
    }

    public static string Scene => SceneManager.GetActiveScene().name;

    public static GameObject Find(string name) => Engine.Live().First(g => g.name == name && g.activeInHierarchy);

    public static bool Logged(string text) => Engine.Output.Any(l => l.Contains(text));
}
