/*
 * Provides a single public method that replaces the current scene with the StartScreen scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ControlsMenu : MonoBehaviour
{
    public void StartMainMenu()
    {
        SceneManager.LoadScene("StartScreen");
    }
}
