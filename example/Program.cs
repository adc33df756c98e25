using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The host: loads StartScreen, then runs one frame per line of standard input (see Host.Run for
/// the words) until the input ends or the game asks to quit. "inspect OBJECT COMPONENT" prints
/// instead how the Inspector lays out that component of the level.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Install();
        if (args.Length == 3 && args[0] == "inspect")
        {
            Engine.Echo = false;
            SceneManager.LoadScene("MainState");
            GameObject target = Engine.Live().First(g => g.name == args[1]);
            foreach (string drawn in UnityEditor.Inspector.Draw(target.GetComponents<Component>().First(c => c.GetType().Name == args[2])))
                System.Console.WriteLine(drawn);
            return;
        }
        SceneManager.LoadScene("StartScreen");
        string line;
        while (!Engine.QuitRequested && (line = System.Console.ReadLine()) != null)
            Host.Run(line);
    }
}
