/*
 * Scene navigation menu: each public method loads one scene by name, and ExitGame quits the
 * application. Quitting has no effect in the editor, which is why it also writes a log line.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    public void StartMainMenu()
    {
        SceneManager.LoadScene("StartScreen");
    }

    public void StartGame()
    {
        SceneManager.LoadScene("MainState");
    }

    public void StartControls()
    {
        SceneManager.LoadScene("ControlsScreen");
    }

    public void StartOptions()
    {
        SceneManager.LoadScene("OptionsScreen");
    }

    public void StartCredits()
    {
        SceneManager.LoadScene("CreditsScreen");
    }

    public void ExitGame()
    {
        Debug.Log("Quitting...");
        Application.Quit();
    }
}
