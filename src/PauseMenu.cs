/*
 * Escape toggles pause. Pausing sets Time.timeScale to 0, shows the menu and stops the background
 * loop, but only while the PlayerController on the same object reports grounded. Unpausing, by
 * Escape or ResumeGame, reverses all three. gamePlaying records which state is active.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseMenu : MonoBehaviour
{
    PlayerController playerController;

    [SerializeField]
    private GameObject menu;

    private bool gamePlaying = true;

    private void Awake()
    {
        playerController = gameObject.GetComponent<PlayerController>();

        // The menu always starts hidden, whatever its state in the scene.
        if (menu.activeSelf == true)
        {
            menu.SetActive(false);
        }
    }

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            HandleInput();
        }
    }

    private void HandleInput()
    {
        if(gamePlaying == true)
        {
            // Escape in mid-air is ignored, not queued, so the player must press it again after
            // landing.
            if (playerController.IsPlayerGrounded())
            {
                Debug.Log(Time.timeScale);
                Time.timeScale = 0;
                menu.SetActive(true);
                gamePlaying = false;
                AudioManager.GetInstance().StopBackgroundLoop();
            }
        }
        else
        {
            Time.timeScale = 1;
            menu.SetActive(false);
            gamePlaying = true;
            AudioManager.GetInstance().ResumeBackgroundLoop();
        }
    }

    public void StartMainMenu()
    {
        // Time.timeScale persists across scene loads, so it is reset first or the start screen
        // would load frozen.
        Time.timeScale = 1;
        AudioManager.GetInstance().ResumeBackgroundLoop();
        SceneManager.LoadScene("StartScreen");
    }
    public void ResumeGame()
    {
        Debug.Log("Game Unpaused");
        Time.timeScale = 1;
        menu.SetActive(false);
        gamePlaying = true;
        AudioManager.GetInstance().ResumeBackgroundLoop();
    }

    public void ExitGame()
    {
        Debug.Log("Quitting...");
        Application.Quit();
    }
}
