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

    public static int Count(string text) => Engine.Output.Count(l => l.Contains(text));

    public static GameObject Player => GameObject.FindGameObjectWithTag("Player");

    /// <summary>Moves the player, at rest, to a point of the level.</summary>
    public static void Place(float x, float y)
    {
        Player.transform.position = new Vector3(x, y);
        Player.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
    }

    /// <summary>Starts the level and lets the first 1.5 s of invulnerability pass.</summary>
    public static global::Player Level()
    {
        Start("MainState");
        Host.Run("wait 80");
        return Player.GetComponent<global::Player>();
    }
}
