using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The host: loads StartScreen, then runs one frame per line of standard input (see Host.Run for
/// the words) until the input ends or the game asks to quit.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scenes.Install();
        SceneManager.LoadScene("StartScreen");
        string line;
        while (!Engine.QuitRequested && (line = System.Console.ReadLine()) != null)
            Host.Run(line);
    }
}
