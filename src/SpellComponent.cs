/*
 * Controls a pooled player spell whose behaviour comes from three item objects holding
 * ItemProperties. The first item sets colour and damage type, the second the path shape, and the
 * third the flight speed and shot count; the lifetimes of all three are added up. spellPool
 * supplies caster, items, trail and destruction object before switching the spell on. OnEnable
 * then aims at the mouse cursor and configures the path, lifetime and particle colours. Update
 * moves the spell along the path from its start point, and lifetime expiry or a hit on an enemy or
 * terrain replaces it with the destruction effect.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions;

public class SpellComponent : MonoBehaviour
{
    /// <summary>
    /// Matches the TrajectoryCalculator path methods; here inverted is passed for shots aimed left.
    /// </summary>
    public delegate Vector2 movement(float x, bool inverted = false);
    /// <summary>
    /// One gradient per spell, rewritten by SetKeys on each enable.
    /// </summary>
    private Gradient grad = new Gradient();
    [SerializeField]
    public GameObject m_item1;
    [SerializeField]
    public GameObject m_item2;
    [SerializeField]
    public GameObject m_item3;
    [SerializeField]
    private TrajectoryCalculator m_trajectoryCalc;
    [SerializeField]
    private Transform m_spellTrail;
    [SerializeField]
    private GameObject m_spellDestruction;
    [SerializeField]
    private ParticleSystem m_particleSystem;

    /// <summary>
    /// Caster transform; OnEnable reads it without a null check, so SetCaster must come first.
    /// </summary>
    private Transform m_parent;
    private CircleCollider2D m_CirleCollider;
    private float m_trailtime = 0.2f;
    /// <summary>
    /// Overwritten in OnEnable with the third item's speed.
    /// </summary>
    private float m_flightSpeed = 5f;
    [Range(1, 10)]
    public float damage = 1;

    //Used to decided whether to instantly cast the player spell, or wait with the first shot. 
    private bool m_firstShot = true;

    //Time since the spell was cast. Compared against m_lifeTime.
    private float m_timeSinceShot = 0;

    //Used by Item3 to make numSeries of shots. Updated on every successive shot.
    private float m_timeSinceLastShot = 0;

    //Used by Items3 to amke numSeries of shots. Updated on every shot. Compared to float, because I made a copy/paste error, but that won't influence
    //game play.
    private float m_shotsFired = 0;

    //used to recognize flight path of the spell.
    private movement m_flight;
    private float m_timeSinceTrailSet = 0;
    private int m_lastChild = 0;

    //lifetime of the spell. used to destroy the object.
    public float m_lifeTime;

    //Distance between mouse and player spell is spawned at. Can be very small, but is needed to calculate angle later.
    private Vector3 m_mouseToPlayerPosition = new Vector3();

    //Angle the projectile is turned away from the forward vector. (which is along the x axis.
    private float m_angle = 0;

    // starting position.
    private Vector3 m_startingPosition = new Vector3();

    private void Start()
    {
        m_CirleCollider = GetComponent<CircleCollider2D>();
    }

    //declare movement method and set the spell ready to cast.
    private void OnEnable()
    {
        // A missing item switches the spell straight back off before the caster or path is read.
        if (m_item1 == null || m_item2 == null || m_item3 == null)
        {
            Debug.Log("Cannot cast a spell with less than 3 items. This should have been averted in Player.cs.");
            gameObject.SetActive(false);
            return;
        }
        // Spawns 0.2 units above the caster's pivot.
        this.transform.position = m_parent.position + new Vector3(0,0.2f,0);

        m_timeSinceShot = 0;

        switch (m_item2.GetComponent<ItemProperties>().GetTrajectory())
        {
            case TrajectoryCalculator.Trajectories.straight:
                m_flight = m_trajectoryCalc.FlyStraight;
                break;
            case TrajectoryCalculator.Trajectories.sine:
                m_flight = m_trajectoryCalc.FlySine;
                break;
            case TrajectoryCalculator.Trajectories.upDown:
                m_flight = m_trajectoryCalc.SwitchingLanes;
                break;
            case TrajectoryCalculator.Trajectories.zigZag:
                m_flight = m_trajectoryCalc.ZigZag;
                break;
            // Meteorite flies straight but starts 5 units higher. m_startingPosition is taken
            // after this shift, so the whole path is raised.
            case TrajectoryCalculator.Trajectories.meteorite:
                m_flight = m_trajectoryCalc.FlyStraight;
                this.transform.position += new Vector3(0, 5, 0);
                break;
            default:
                Debug.Log($"no available movement method for {m_item2.GetComponent<ItemProperties>().GetTrajectory()}");
                m_flight = m_trajectoryCalc.FlyStraight;
                break;
        }

        m_startingPosition = this.transform.position;

        //get angle between mouse position and player position
        m_mouseToPlayerPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // The cursor's world position is made relative to the spawn point, and z is zeroed so only
        // the 2D direction counts.
        m_mouseToPlayerPosition -= this.transform.position;
        m_mouseToPlayerPosition.z = 0f;
        // Unsigned angle made signed from y; a cursor at (-1, 1) relative gives 135, and one at
        // (-1, -1) gives -135.
        m_angle = Vector3.Angle(new Vector3(1, 0, 0), m_mouseToPlayerPosition);
        if (m_mouseToPlayerPosition.y < 0)
        {
            m_angle = -m_angle;
        }

        //rotate particle system.
        var shape = m_particleSystem.shape;
        // The particle cone angle follows the aim angle.
        shape.angle = m_angle;
        m_particleSystem.Play();


        //used for additional shots.
        m_timeSinceLastShot = 0f;
        // The shot just cast counts as the first.
        m_shotsFired = 1;
        // Lifetimes 0.5, 1 and 1.5 with a shot count of 2 give (0.5 + 1 + 1.5) * 2 = 6 seconds.
        m_lifeTime = m_item1.GetComponent<ItemProperties>().GetLifeTime() + m_item2.GetComponent<ItemProperties>().GetLifeTime() + m_item3.GetComponent<ItemProperties>().GetLifeTime();
        m_lifeTime = m_lifeTime * m_item3.GetComponent<ItemProperties>().GetNumberOfShots();
        m_flightSpeed = m_item3.GetComponent<ItemProperties>().GetFlightSpeed();

        // Module handle; assigning its color writes through to the particle system.
        var particleSystemMain = m_particleSystem.colorOverLifetime;
        // The first item's damage type picks the sprite tint and a two-key gradient that is opaque
        // at both ends. The default case only tints white and leaves the particle gradient from
        // the previous cast.
        switch (m_item1.GetComponent<ItemProperties>().GetDamageType())
        {
            case DamageType.fire:
                this.gameObject.GetComponent<SpriteRenderer>().color = Color.red;
                grad.SetKeys(new GradientColorKey[] { new GradientColorKey(Color.red, 0.0f), new GradientColorKey(Color.blue, 1.0f) }, new GradientAlphaKey[] { new GradientAlphaKey(1.0f, 0.0f), new GradientAlphaKey(1.0f, 1.0f) });
                particleSystemMain.color = grad;
                break;
            case DamageType.water:
                this.gameObject.GetComponent<SpriteRenderer>().color = Color.blue;
                grad.SetKeys(new GradientColorKey[] { new GradientColorKey(Color.blue, 0.0f), new GradientColorKey(new Color(0.600f, 0.320f, 0.466f, 1f), 1.0f) }, new GradientAlphaKey[] { new GradientAlphaKey(1.0f, 0.0f), new GradientAlphaKey(1.0f, 1.0f) });
                particleSystemMain.color = grad;
                break;
            case DamageType.air:
                this.gameObject.GetComponent<SpriteRenderer>().color = Color.cyan;
                grad.SetKeys(new GradientColorKey[] { new GradientColorKey(Color.cyan, 0.0f), new GradientColorKey(Color.white, 1.0f) }, new GradientAlphaKey[] { new GradientAlphaKey(1.0f, 0.0f), new GradientAlphaKey(1.0f, 1.0f) });
                particleSystemMain.color = grad;
                break;
            case DamageType.earth:
                this.gameObject.GetComponent<SpriteRenderer>().color = Color.green;
                grad.SetKeys(new GradientColorKey[] { new GradientColorKey(Color.green, 0f), new GradientColorKey(new Color(0.329f, 0.325f, 0.059f), 1.0f) }, new GradientAlphaKey[] { new GradientAlphaKey(1.0f, 0.0f), new GradientAlphaKey(1.0f, 1.0f) });
                particleSystemMain.color = grad;
                break;
            case DamageType.dark:
                this.gameObject.GetComponent<SpriteRenderer>().color = Color.magenta;
                grad.SetKeys(new GradientColorKey[] { new GradientColorKey(Color.magenta, 0.0f), new GradientColorKey(Color.black, 1.0f) }, new GradientAlphaKey[] { new GradientAlphaKey(1.0f, 0.0f), new GradientAlphaKey(1.0f, 1.0f) });
                particleSystemMain.color = grad;
                break;
            case DamageType.holy:
                this.gameObject.GetComponent<SpriteRenderer>().color = Color.yellow;
                grad.SetKeys(new GradientColorKey[] { new GradientColorKey(Color.magenta, 0.0f), new GradientColorKey(Color.white, 1.0f) }, new GradientAlphaKey[] { new GradientAlphaKey(1.0f, 0.0f), new GradientAlphaKey(1.0f, 1.0f) });
                particleSystemMain.color = grad;
                break;
            default:
                this.gameObject.GetComponent<SpriteRenderer>().color = Color.white;
                break;
        }
    }

    private void Update()
    {
        m_timeSinceShot += Time.deltaTime;
        m_timeSinceLastShot += Time.deltaTime;
        m_timeSinceTrailSet += Time.deltaTime;
        Vector2 direction;
        // Leftward aim passes inverted = true; of the shown path functions only FlySine reads it,
        // flipping the wave to the other side.
        if (m_mouseToPlayerPosition.x < 0)
        {
            direction = m_flightSpeed * m_flight(m_timeSinceShot,true);
        }
        else
        {
            direction = m_flightSpeed * m_flight(m_timeSinceShot);
        }

        // Recomputed from the start each frame: FlyStraight at 1 s with speed 5 and angle 90 gives
        // start + (0, 5, 0).
        transform.position = m_startingPosition + Quaternion.Euler(new Vector3(0, 0, m_angle)) * new Vector3(direction.x, direction.y, 0);

        //Destroy game object when lifetime is over.
        if (m_timeSinceShot >= m_lifeTime)
        {
            // On expiry the destruction effect appears where the spell ended, tinted like it, and
            // the spell is hidden with its particles paused.
            m_spellDestruction.GetComponent<SpriteRenderer>().color = this.gameObject.GetComponent<SpriteRenderer>().color;
            m_spellDestruction.transform.position = this.gameObject.transform.position;
            m_spellDestruction.SetActive(true);

            this.gameObject.SetActive(false);
            gameObject.SetActive(false);
            m_particleSystem.Pause();
        }
    }

    private void ShootAdditionalSpell()
    {
        // Restarts the gap timer and asks the pool for another spell. Passing false makes the pool
        // reuse the items it cached from the first shot.
        m_timeSinceLastShot = 0;
        spellPool.Instance.CastSpell(out GameObject outItem3, m_parent.gameObject, false);
        m_shotsFired++;
    }

    //method to clean up whenever the spell collides with an enemy or a wall.
    void OnCollisionEnter2D(Collision2D collision)
    {
        // Only Enemy and Terrain layers end the spell here.
        if (collision.gameObject.layer == LayerMask.NameToLayer("Enemy") || collision.gameObject.layer == LayerMask.NameToLayer("Terrain")){
            m_spellTrail.gameObject.SetActive(false);
            m_spellDestruction.GetComponent<SpriteRenderer>().color = this.gameObject.GetComponent<SpriteRenderer>().color;
            m_spellDestruction.transform.position = this.gameObject.transform.position;
            m_spellDestruction.SetActive(true);

            this.gameObject.SetActive(false);
            m_spellTrail.gameObject.SetActive(false);
            this.gameObject.SetActive(false);
            m_particleSystem.Pause();
        }
    }

    //used to modify the item of the player spell.
    public void SetItem(KeyCode keyCode, Item item)
    {
        // A null item clears the slot for the key: Q, W and E map to the first, second and third
        // item, and any other key is only logged.
        if(item == null)
        {
            switch (keyCode)
            {
                case KeyCode.Q:
                    m_item1 = null;
                    break;
                case KeyCode.W:
                    m_item2 = null;
                    break;
                case KeyCode.E: 
                    m_item3 = null;
                    break;
                default:
                    Debug.Log($"Error: Keycode {keyCode} is not a valid keyCode.");
                    break;
            }
            return;
        }
        switch (keyCode)
        {
            case KeyCode.Q:
                m_item1 = item.GetGameObject();
                break;
            case KeyCode.W:
                m_item2 = item.GetGameObject();
                break;
            case KeyCode.E:
                m_item3 = item.GetGameObject();
                break;
            default:
                Debug.Log($"Error: Keycode {keyCode} is not a valid keyCode.");
                break;
        }
    }

    //set all items directly. Used to copy items of the initial spell for the additional spells.
    public void SetAllItems(GameObject item1, GameObject item2, GameObject item3)
    {
        // Slots are assigned as given; OnEnable deactivates the spell if any of them is null.
        m_item1 = item1;
        m_item2 = item2;
        m_item3 = item3;
    }

    public DamageType GetDamageType()
    {
        // Read from the first item, so m_item1 must be set.
        return m_item1.GetComponent<ItemProperties>().GetDamageType();
    }

    public void SetSpellTrail(Transform spellTrail)
    {
        m_spellTrail = spellTrail;
    }

    public void SetSpellDestruction(Transform spellDestruction)
    {
        m_spellDestruction = spellDestruction.gameObject;
    }

    public void SetFirstShot(bool first)
    {
        m_firstShot = first;
    }

    public float GetTimeBetweenShots()
    {
        // Read from the third item's settings.
        return m_item3.GetComponent<ItemProperties>().GetTimeBetweenShots();
    }

    public void SetCaster(GameObject caster)
    {
        m_parent = caster.transform;
    }
}
