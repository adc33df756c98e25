/*
 * Shows an end-of-game title chosen from a victory or defeat state, and offers methods to return
 * to StartScreen or quit the application. At Start the state is read from Player.state, which
 * overrides any value set earlier in the Inspector or through SetCurrentState. OnValidate applies
 * the same state-to-text mapping in the editor so the Inspector preview matches.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class EndMenu : MonoBehaviour
{
    public enum State
    {
        Victory, Defeat
    }

    [SerializeField] private State currentState;
    [SerializeField] private TextMeshProUGUI titel;

    public void SetCurrentState(State state)
    {
        currentState = state;
    }

    // Start is called before the first frame update
    void Start()
    {
        currentState = Player.state;
        switch (currentState)
        {
            case State.Victory:
                titel.text = "You finished the Dungeon";
                break;
            case State.Defeat:
                titel.text = "You got yourself killed";
                break;
        }
    }

    public void StartMainMenu()
    {
        SceneManager.LoadScene("StartScreen");
    }

    public void ExitGame()
    {
        Debug.Log("Quitting...");
        Application.Quit();
    }

    private void OnValidate()
    {
        // OnValidate can run before the title reference is assigned in the Inspector, so it skips
        // the text update until then.
        if (titel == null) return;
        switch (currentState)
        {
            case State.Victory:
                titel.text = "You finished the Dungeon";
                break;
            case State.Defeat:
                titel.text = "You got yourself killed";
                break;
        }
    }
}
