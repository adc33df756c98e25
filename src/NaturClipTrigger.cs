/*
 * Plays a random ambient clip at this object's position whenever any collider enters its trigger.
 * The clip names come from up to three resource folders chosen by the inspector flags and are
 * gathered once, on first use, before a name is picked at random and passed to the AudioManager.
 */
using System.Collections.Generic;
using UnityEngine;

public class NaturClipTrigger : MonoBehaviour
{
    [SerializeField]private bool birds = false;
    [SerializeField] private bool insects = false;
    [SerializeField] private bool bees = false;
    private List<string> clipNames = new List<string>();
    /// <summary>
    /// Set once Init has run, so flags changed afterwards do not alter the list.
    /// </summary>
    private bool isInit = false;
    private void Init(){
        if(birds){
            foreach(AudioClip bird in Resources.LoadAll<AudioClip>("Audio/Environment/Birds"))
            {
                // Only names are kept; PlaySFXAt plays a name only if the AudioManager's SFX
                // library holds a clip with that name.
                clipNames.Add(bird.name);
            }
        }
        if(insects){
            foreach(AudioClip insect in Resources.LoadAll<AudioClip>("Audio/Environment/Insects"))
            {
                clipNames.Add(insect.name);
            }
        }
        if(bees){
            foreach(AudioClip bee in Resources.LoadAll<AudioClip>("Audio/Environment/Bees"))
            {
                clipNames.Add(bee.name);
            }
        }
        isInit = true;
    }
    private void OnTriggerEnter2D(Collider2D collision) {

        // Any collider entering the trigger sets this off; no tag or layer is checked.
        AudioManager.GetInstance().PlaySFXAt(RandomClip(), transform.position);
        
    }

    private string RandomClip(){
        if(!isInit){//wird nur beim ersten mal gerufen und initialisiert alle variablen
            Init();
        }
        // The integer Random.Range excludes Count, so every index is reachable; with no flags set
        // the list is empty and indexing it throws.
        return clipNames[Random.Range(0, clipNames.Count)];
    }
}
