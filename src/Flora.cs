/*
 * Runs a harvest-and-regrow cycle for a plant. While blooming, it shows the blooming sprite and
 * enables its Light2D. A Player-tagged object touching it plays a random clip from the Flora SFX
 * folder, spawns the harvest prefab one unit toward the side the player faces, and switches to the
 * harvested sprite with the light off. FixedUpdate then counts down bloomTime seconds before the
 * plant blooms again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.Universal;


public class Flora : MonoBehaviour
{
    [SerializeField] Sprite harvestedFlora;
    [SerializeField] Sprite bloomingFlora;

    [SerializeField] GameObject harvest;

    [SerializeField, Range(0f, 2f)] float flyVelocity;

    [SerializeField, Range(0f, 10f)] float bloomTime;
    float bloomingTimer;

    [SerializeField] bool blooming;
    /// <summary>
    /// This latch is set on harvest and cleared on bloom, so Harvest acts only once per bloom even
    /// if the player enters again.
    /// </summary>
    bool playedSound;

    Light2D m_light2d;


    List<string> clipNames = new List<string>();

    private void Start()
    {
        // Starting at zero makes a plant placed as harvested bloom on its first physics step.
        bloomingTimer = 0f;
        m_light2d = GetComponent<Light2D>();
        m_light2d = gameObject.GetComponent<Light2D>();

        // RandomClip needs at least one clip here. With none, Random.Range(0, 0) returns 0 and
        // indexing the empty list throws.
        var clips = Resources.LoadAll<AudioClip>("Audio/SFX/Environment/Flora");
        foreach(AudioClip clip in clips)
        {
            clipNames.Add(clip.name);
        }

        if (blooming)
        {
            gameObject.GetComponent<SpriteRenderer>().sprite = bloomingFlora;
            
        }
        else
        {
            gameObject.GetComponent<SpriteRenderer>().sprite = harvestedFlora;
        }
    }

    private void FixedUpdate()
    {
        if (!blooming)
        {
            // Inside FixedUpdate, Time.deltaTime equals the fixed step, so a bloomTime of 3 means
            // about 3 seconds of physics steps.
            bloomingTimer -= Time.deltaTime;
            
            if (bloomingTimer <= 0f)
            {
                FloraBlooming();
            }
        }
    }

    void FloraBlooming()
    {
        blooming = true;
        m_light2d.enabled = true;
        gameObject.GetComponent<SpriteRenderer>().sprite = bloomingFlora;
        playedSound = false;
    }

    void FloraHarvesting()
    {
        blooming = false;
        bloomingTimer = bloomTime;
        m_light2d.enabled = false;
        gameObject.GetComponent<SpriteRenderer>().sprite = harvestedFlora;
        playedSound = true;


    }
    
    void Harvest(Vector3 vec)
    {
        if (!playedSound)
        {
            AudioManager.GetInstance().PlaySFXAt(RandomClip(), transform.position);
            Instantiate(harvest, transform.position + vec, Quaternion.identity);
            FloraHarvesting();
        }
    }
    
    string RandomClip()
    {
        return clipNames[Random.Range(0, clipNames.Count)];
    }
    
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            PlayerController _playerController = collision.gameObject.GetComponent<PlayerController>();
            Vector3 _velocity = Vector3.left;
            if (_playerController.CheckIfPlayerFacingRight())
            {
                _velocity = Vector3.right;
            }
            
            Harvest(_velocity);
        }
    }
}
