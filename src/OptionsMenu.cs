/*
 * Keeps the options screen in step with AudioManager. Awake copies the current jukebox volume, SFX
 * volume and song name into the sliders and labels. The slider callbacks refresh the percentage
 * labels and push the new values back. The song buttons cycle through three titles and ask
 * AudioManager to switch the loop. The song label's text is the only state the cycle reads.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

public class OptionsMenu : MonoBehaviour
{
    [SerializeField]
    private Slider volumeSliderJukeBox;
    [SerializeField]
    private TextMeshProUGUI volumeValueJukeBox;

    [SerializeField]
    private Slider volumeSliderSFX;
    [SerializeField]
    private TextMeshProUGUI volumeValueSFX;
    [SerializeField]
    private TextMeshProUGUI currentSong;

    void Awake()
    {
        volumeSliderJukeBox.value = AudioManager.GetInstance().GetCurrentJukeBoxVolume();
        volumeValueJukeBox.text = CalculateProcentValue(volumeSliderJukeBox.maxValue, volumeSliderJukeBox.value);

        volumeSliderSFX.value = AudioManager.GetInstance().GetCurrentSFXVolume();
        volumeValueSFX.text = CalculateProcentValue(volumeSliderSFX.maxValue, volumeSliderSFX.value);

        currentSong.text = AudioManager.GetInstance().GetCurrentSong();
    }

    /// <summary>
    /// Scales currentValue to a share of 100 of maxValue and truncates toward zero. For example,
    /// max 1 and value 0.456 give (100 / 1) * 0.456 = 45.6, shown as "45%".
    /// </summary>
    string CalculateProcentValue(float maxValue, float currentValue)
    {
        return ((int)((100 / maxValue) * currentValue)).ToString() + "%";
    }

    public void PreviousSong()
    {
        Debug.Log("Pressed");
        // Cycles backwards: Ancestors becomes Dreamworld, Dreamworld becomes Distance Land, and
        // Distance Land becomes Ancestors. Any other text is left as it is and is still sent to
        // AudioManager.
        switch (currentSong.text)
        {
            case "Ancestors":
                currentSong.text = "Dreamworld";
                break;

            case "Distance Land":
                currentSong.text = "Ancestors";
                break;
            
            case "Dreamworld":
                currentSong.text = "Distance Land";
                break;
        }

        AudioManager.GetInstance().SetSongName(currentSong.text);
        AudioManager.GetInstance().ChangeBackgroundLoop();
    }

    public void NextSong()
    {
        // Same three titles in the opposite order: Ancestors becomes Distance Land, Distance Land
        // becomes Dreamworld, and Dreamworld becomes Ancestors.
        switch (currentSong.text)
        {
            case "Ancestors":
                currentSong.text = "Distance Land";
                break;

            case "Distance Land":
                currentSong.text = "Dreamworld";
                break;
            
            case "Dreamworld":
                currentSong.text = "Ancestors";
                break;
        }

        AudioManager.GetInstance().SetSongName(currentSong.text);
        AudioManager.GetInstance().ChangeBackgroundLoop();
    }
    /// <summary>
    /// Reads the slider instead of taking a parameter, so the label and AudioManager receive the
    /// same value.
    /// </summary>
    public void ChangeJukeBoxSliderValue()
    {
        volumeValueJukeBox.text = CalculateProcentValue(volumeSliderJukeBox.maxValue, volumeSliderJukeBox.value);

        AudioManager.GetInstance().SetJukeBoxVolume(volumeSliderJukeBox.value);
    }

    public void ChangeSFXSliderValue()
    {
        volumeValueSFX.text = CalculateProcentValue(volumeSliderSFX.maxValue, volumeSliderSFX.value);

        AudioManager.GetInstance().SetSFXVolume(volumeSliderSFX.value);
    }

    public void StartMainMenu()
    {
        SceneManager.LoadScene("StartScreen");
    }
}
