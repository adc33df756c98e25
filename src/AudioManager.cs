/*
 * Keeps one persistent music and sound-effect player, loaded at startup from the Audio/SFX and
 * Audio/Background resource folders into two name-keyed dictionaries. Awake decides whether this
 * object survives, stores it in the static Instance, fills both libraries, takes the AudioSource
 * from the object tagged JukeBox and starts the looping song. Other scripts reach it through
 * GetInstance and ask for clips by name. Every volume setter clamps through VerifyVolume, and song
 * changes go through VerifySong so songName always names a loaded song or keeps its old value.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Set only in Awake by the surviving copy, so GetInstance returns null before that runs.
    /// </summary>
    private static AudioManager Instance;
    private AudioSource audioSource;
    private Dictionary<string, AudioClip> clipLibary = new Dictionary<string, AudioClip>();
    private Dictionary<string, AudioClip> songLibary = new Dictionary<string, AudioClip>();
    /// <summary>
    /// Only plays if it matches a file name loaded from Audio/Background.
    /// </summary>
    [SerializeField] private string songName = "Ancestors";//startup song

    /// <summary>
    /// Tracks whether the jukebox is meant to be playing; the pause and resume methods keep it in
    /// step with the AudioSource.
    /// </summary>
    private bool backgroundStarted = false;

    [SerializeField] private float sfxVolume;
    [SerializeField] private float jukeVolume;
    public static AudioManager GetInstance(){
        return Instance;
    }

    public void PlaySFXAt(string clipName, Vector3 position){
        // An unknown clipName matches no entry, so nothing plays and no error is raised.
        foreach(KeyValuePair<string, AudioClip> entry in clipLibary){
            if(entry.Key == clipName){
                AudioSource.PlayClipAtPoint(entry.Value, position, sfxVolume);
                break;
            }
        }
    }

    /// <summary>
    /// The given volume goes straight to playback without VerifyVolume, unlike the stored
    /// sfxVolume.
    /// </summary>
    public void PlaySFXAt(string clipName, Vector3 position, float volume){
        foreach(KeyValuePair<string, AudioClip> entry in clipLibary){
            if(entry.Key == clipName){
                AudioSource.PlayClipAtPoint(entry.Value, position, volume);
                break;
            }
        }
    }

    /// <summary>
    /// If songName has no entry, the source is left as it was and backgroundStarted is not set.
    /// </summary>
    public void StartBackgroundLoop(){
        foreach(KeyValuePair<string, AudioClip> entry in songLibary){
            if(entry.Key == songName){
                audioSource.loop = true;
                audioSource.clip = entry.Value;
                audioSource.Play();

                backgroundStarted = true;
                break;
            }
        }
    }

    public void StopBackgroundLoop(){
        backgroundStarted = false;
        // Pause keeps the clip and its playback position so UnPause continues from the same point.
        audioSource.Pause();
    }
    public void ResumeBackgroundLoop(){
        backgroundStarted = true;
        audioSource.UnPause();
    }
    //use when changing the BackgroundMusic
    public void ChangeBackgroundLoop(){
        // Pausing first means the clip is swapped on a stopped source; StartBackgroundLoop then
        // plays from the beginning.
        if(backgroundStarted){
            StopBackgroundLoop();
        }
        StartBackgroundLoop();
    }
    public float GetCurrentSFXVolume() 
    {
        Debug.Log("SFX : " + sfxVolume.ToString());
        return sfxVolume;
    }

    public void SetSFXVolume(float nVolume) 
    {
        sfxVolume = VerifyVolume(nVolume);
    }
    public void AddVolumeSFX(float nVolume) 
    {
        // Example: sfxVolume 0.8 plus 0.5 gives 1.3, clamped to 1.0.
        sfxVolume = VerifyVolume(sfxVolume + nVolume);
    }
        public void ReduceSFXVolume(float nVolume) 
    {
        sfxVolume = VerifyVolume(sfxVolume - nVolume);
    }
    public float GetCurrentJukeBoxVolume() 
    {
        Debug.Log("Background:" + audioSource.volume.ToString());
        return audioSource.volume;
    }

    public void SetJukeBoxVolume(float nVolume) 
    {
        // The AudioSource volume is the value read back, and jukeVolume is mirrored so it holds
        // the last clamped value.
        audioSource.volume = VerifyVolume(nVolume);
        jukeVolume = audioSource.volume;
    }
    public void AddJukeBoxVolume(float nVolume) 
    {
        audioSource.volume = VerifyVolume(audioSource.volume + nVolume);
        jukeVolume = audioSource.volume;

    }
        public void ReduceJukeBoxVolume(float nVolume) 
    {
        audioSource.volume = VerifyVolume(audioSource.volume - nVolume);
        jukeVolume = audioSource.volume;
    }

    /// <summary>
    /// Clamps into the range 0 to 1; for example -0.2 becomes 0.
    /// </summary>
    private float VerifyVolume(float volume) 
    {
        if (volume > 1.0f)
        {
            volume = 1.0f;
        }
        if (volume < 0)
        {
            volume = 0;
        }
        return volume;
    }

    public void SetSongName(string newSongName){
        songName = VerifySong(newSongName);
    }

    /// <summary>
    /// Returns the new name only if the song library holds it; otherwise the current songName is
    /// kept.
    /// </summary>
    private string VerifySong(string newSongName) 
    {
         foreach(KeyValuePair<string, AudioClip> entry in songLibary){
            if(entry.Key == newSongName){
                return newSongName;
            }
        }
     return songName;
    }

    public string GetCurrentSong(){
        return songName;
    }
    void Awake(){
        //geht die objecte mit dem Tag JukeBox durch. Sollte NUR 1 geben
        if(GameObject.FindGameObjectsWithTag("JukeBox").Length > 1){
            Destroy(this.gameObject);
            return;
        }
        DontDestroyOnLoad(this.gameObject);
        Instance = this;
        //import der sound effekte
        foreach(AudioClip clip in Resources.LoadAll<AudioClip>("Audio/SFX"))
        {
            // Dictionary.Add throws on a duplicate key, so two clips with the same name stop the
            // import.
            Instance.clipLibary.Add(clip.name, clip);
        }

        //import der background musik
        foreach(AudioClip clip in Resources.LoadAll<AudioClip>("Audio/Background"))
        {
            Instance.songLibary.Add(clip.name, clip);
            Debug.Log(clip.name);
        }
        //sucht den Jukebox object und benutzt dort die AudioSource
        GameObject JukeBox = GameObject.FindGameObjectWithTag("JukeBox");
        Instance.audioSource = JukeBox.GetComponent<AudioSource>();

        // This Awake starts the loop, so music plays as soon as the manager exists.
        if(!backgroundStarted){
            StartBackgroundLoop();
        }
        // The serialized sfxVolume is replaced by full volume here, while the jukebox takes its
        // serialized jukeVolume.
        sfxVolume = 1.0f;
        audioSource.volume = jukeVolume;
    }
}
