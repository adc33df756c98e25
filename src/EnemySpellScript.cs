/*
 * Drives a pooled enemy projectile from spawn to removal. The caster and the target position must
 * be supplied through SetCaster and SetPlayerPosition before the object is switched on. OnEnable
 * then places the shot above the caster, aims it at the stored player position and picks a path
 * function from TrajectoryCalculator. Update moves it along that path each frame, drops trail
 * sprites, and keeps an off-screen warning image pinned to the view edge until the shot is first
 * rendered. A player contact during a parry sends it back toward its caster and lets it hit
 * enemies. Lifetime expiry, terrain, an unparried player hit or a parried enemy hit end it with a
 * destruction effect.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions;

public class EnemySpellScript : MonoBehaviour
{
    /// <summary>
    /// Path function signature: it takes seconds since the shot and returns a local offset, with x
    /// along the aim and y sideways; this class only ever calls it without the inverted flag.
    /// </summary>
    public delegate Vector2 movement(float x, bool inverted = false);
    [SerializeField]
    [Range(0.1f, 3)]
    private float m_lifeTime = 2;
    [Range(1, 10)]
    public float damage = 1;
    [SerializeField]
    public DamageType m_damageType;
    [SerializeField]
    public TrajectoryCalculator.Trajectories m_trajectory;
    [SerializeField]
    private TrajectoryCalculator m_trajectoryCalc;
    [SerializeField]
    private Transform m_spellTrail;
    [SerializeField]
    private GameObject m_spellDestruction;
    /// <summary>
    /// Seconds between placing successive trail sprites in SetTrail.
    /// </summary>
    private float m_trailtime = 0.2f;
    [SerializeField]
    private float m_flightSpeed = 5f;
    /// <summary>
    /// Marker shown while the shot is outside the camera box; Update positions it in screen
    /// coordinates.
    /// </summary>
    public GameObject m_spellWarningImage;
    /// <summary>
    /// Caster transform. OnEnable throws when it is unset, so SetCaster has to run before
    /// activation; it is also the origin of the parry reflection angle.
    /// </summary>
    private Transform m_parent;


    //The lifetime of the spell. counts up to reach m_lifetime.
    private float m_timeSinceShot = 0;
    //Determines the flight path of the spell.
    private movement m_flight;
    private float m_timeSinceTrailSet = 0;
    /// <summary>
    /// Index of the trail child SetTrail places next.
    /// </summary>
    private int m_lastChild = 0;

    /// <summary>
    /// Source of the random jitter added to the angle on a parry.
    /// </summary>
    System.Random rnd = new System.Random();

    /// <summary>
    /// Becomes true when the player was parrying at impact. It switches Update to stepwise reversed
    /// motion and makes enemies valid targets. OnEnable clears it.
    /// </summary>
    public bool m_parried = false;


    /// <summary>
    /// Target captured by SetPlayerPosition; the aim uses the value present at activation and does
    /// not follow later player movement.
    /// </summary>
    [SerializeField]
    private Vector3 m_playerPosition = new Vector3();

    //The Distance from the enemy caster to the player. Is basically aimed at the player.
    private Vector3 m_enemyToPlayerPosition = new Vector3();

    //Angle the projectile is turned away from the forward vector. (which is along the x axis.
    private float m_angle = 0;

    //Modifier used to add a little randomness when parrying a projectile.
    private int modifier;

    // starting position.
    private Vector3 m_startingPosition = new Vector3();

    /// <summary>
    /// Latched by OnWillRenderObject; while false, Update keeps moving the warning image.
    /// </summary>
    private bool m_isBeingRendered;

    //declare movement method and set the spell ready to cast.
    private void OnEnable()
    {
        // Without a caster there is neither a spawn point nor a reflection origin, so activation
        // fails here with an exception.
        if (m_parent == null)
        {
            throw new Exception("Error, trying to Cast a spell without having set the caster beforehend.");
        }

        //ignore collision between this enemy spell, and enemies.
        foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
            Physics2D.IgnoreCollision(GetComponent<Collider2D>(), enemy.GetComponent<Collider2D>(), true);

        // Pooled objects keep old state, so both flags are cleared on every reuse.
        m_parried = false;
		m_isBeingRendered = false;

		// Spawns one world unit above the caster's pivot.
		transform.position = m_parent.transform.position + new Vector3(0, 1, 0);

		Vector3 camPos = Camera.main.transform.position;
        // The view is approximated by a fixed 12 by 6.25 world-unit box centred on the camera;
        // with the camera at (0, 0) it spans x -6..6 and y -3.125..3.125.
        Vector2 CameraSize = new Vector2(12, 6.25f);
        float minRangeX = camPos.x - (CameraSize.x / 2f);
        float maxRangeX = camPos.x + (CameraSize.x / 2f);
        float minRangeY = camPos.y - (CameraSize.y / 2f);
        float maxRangeY = camPos.y + (CameraSize.y / 2f);

        // A shot spawned outside that box shows its warning straight away; Update then moves it to
        // the box edge.
        if (transform.position.x < minRangeX || transform.position.x > maxRangeX || transform.position.y < minRangeY || transform.position.y > maxRangeY)
        {
            m_spellWarningImage.SetActive(true);
        }

        m_timeSinceShot = 0;
        // Unparried positions are absolute offsets from this point, so it must be fixed before the
        // first Update.
        m_startingPosition = transform.position;
        //get angle between player position and enemy position
        m_enemyToPlayerPosition = m_playerPosition - transform.position;
        // z is dropped so the angle is measured in the 2D plane only.
        m_enemyToPlayerPosition.z = 0f;
        // Vector3.Angle is unsigned (0..180), so the sign is restored from y. For example, a
        // target at (-1, -1) relative gives 135, which becomes -135, and a z rotation of -135
        // points local x at it.
        m_angle = Vector3.Angle(new Vector3(1, 0, 0), m_enemyToPlayerPosition);
        if (m_enemyToPlayerPosition.y < 0)
        {
            m_angle = -m_angle;
        }

        // Only straight, sine and upDown have a path here; loops, zigZag and meteorite fall to the
        // default branch, which logs and flies straight.
        switch (m_trajectory)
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
            default:
                Debug.Log($"no available movement method for {m_trajectory}");
                m_flight = m_trajectoryCalc.FlyStraight;
                break;
        }

        // Each trail sprite is moved to the spawn point, hidden, and has 0.5 subtracted from its
        // current alpha on every enable; SetTrail shows them again one by one.
        for (int i = 0; i < m_spellTrail.transform.childCount; i++)
        {
            m_spellTrail.GetChild(i).transform.position = this.transform.position;
            m_spellTrail.GetChild(i).GetComponent<SpriteRenderer>().color -= new Color(0, 0, 0, 0.5f);
            m_spellTrail.GetChild(i).gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        //reset time
        if (m_parried)
        {
            // While parried, the clock is pinned to -deltaTime every frame. The path function
            // therefore always sees a small negative time, and the lifetime check below never
            // fires; only a collision ends a parried shot.
            m_timeSinceShot = 0f;
            m_timeSinceShot -= Time.deltaTime; 	  //decrease by time of last frame. this is necessary because as soon as projectile is 
                                                  //parried, opposite direction needs to instantly be taken, which does not work if this 
                                                  //adjustment was not made.
        }
        else
        {
            m_timeSinceShot += Time.deltaTime;
        }

        m_timeSinceTrailSet += Time.deltaTime;
        Vector2 direction2d;

        // With FlyStraight at speed 5, an unparried shot at t = 1 s gets (5, 0). A parried one in
        // a 0.02 s frame gets 5 * (-0.02, 0) = (-0.1, 0).
        direction2d = m_flightSpeed * m_flight(m_timeSinceShot);

        if (m_timeSinceTrailSet >= m_trailtime)
        {
            SetTrail();
        }

        if (m_parried)
        {
			// Parried motion adds per-frame steps instead of recomputing from m_startingPosition.
			// Because m_angle now points from caster to shot, the negative x step carries the shot
			// toward the caster.
			Vector3 inverted = Quaternion.Euler(new Vector3(0, 0, m_angle)) * new Vector3(direction2d.x, direction2d.y, 0f);

			transform.position += inverted;
        }
        else
        {
			Vector3 normalFlightPath = Quaternion.Euler(new Vector3(0, 0, m_angle)) * new Vector3(direction2d.x, direction2d.y, 0f);

			// Unparried position is start plus rotated offset; at angle 90 the (5, 0) offset above
			// puts it 5 units straight above the start.
			transform.position = m_startingPosition + normalFlightPath;

        }
		
		Debug.DrawLine(this.transform.position, m_playerPosition);

        // On expiry the destruction effect appears at the last position, tinted like the shot. The
        // shot and its warning are hidden, and the shot's parent object goes back to
        // enemySpellPool.
        if (m_timeSinceShot >= m_lifeTime)
        {
            m_spellTrail.gameObject.SetActive(false);
            m_spellDestruction.GetComponent<SpriteRenderer>().color = this.gameObject.GetComponent<SpriteRenderer>().color;
            m_spellDestruction.transform.position = this.gameObject.transform.position;
            m_spellDestruction.SetActive(true);

            this.gameObject.SetActive(false);
            m_spellWarningImage.SetActive(false);
            enemySpellPool.Instance.DeactivateSpell(transform.parent.gameObject);
        }

		//reset Image if the spell is outside the frustrum
		if (!m_isBeingRendered)
		{
			// Each axis is clamped independently to the camera box so the marker sits at the
			// nearest edge point. With the camera at (0, 0), a shot at (9, 1) puts it at (6, 1),
			// and one at (9, 5) puts it at the corner (6, 3.125).
			Vector3 camPos = Camera.main.transform.position;
			Vector3 newWarningSpellPosition = this.transform.position;
			Vector2 CameraSize = new Vector2(12, 6.25f);
			float minRangeX = camPos.x - (CameraSize.x / 2f);
			float maxRangeX = camPos.x + (CameraSize.x / 2f);
			float minRangeY = camPos.y - (CameraSize.y / 2f);
			float maxRangeY = camPos.y + (CameraSize.y / 2f);

			if (transform.position.x < minRangeX)
			{
				newWarningSpellPosition = new Vector3(minRangeX, newWarningSpellPosition.y, newWarningSpellPosition.z);
			}
			else if (transform.position.x > maxRangeX)
			{
				newWarningSpellPosition = new Vector3(maxRangeX, newWarningSpellPosition.y, newWarningSpellPosition.z);
			}

			if (transform.position.y < minRangeY)
			{
				newWarningSpellPosition = new Vector3(newWarningSpellPosition.x, minRangeY, newWarningSpellPosition.z);
			}
			else if (transform.position.y > maxRangeY)
			{
				newWarningSpellPosition = new Vector3(newWarningSpellPosition.x, maxRangeY, newWarningSpellPosition.z);
			}

			// The clamped world point is converted to pixel coordinates.
			m_spellWarningImage.transform.position = Camera.main.WorldToScreenPoint(newWarningSpellPosition);
		}
    }

    //method for activating the children of one, or more spell particles.
    private void SetTrail()
    {
        // Ring buffer over the trail's children: m_lastChild wraps by modulo, so with 4 children
        // the sprites are reused in the order 0, 1, 2, 3, 0. The trail needs at least one child.
        Vector3 currPos = this.transform.position;
        m_timeSinceTrailSet = 0f;
        m_spellTrail.GetChild(m_lastChild).gameObject.SetActive(true);
        m_spellTrail.GetChild(m_lastChild).transform.position = currPos;
        m_lastChild++;
        m_lastChild %= m_spellTrail.childCount;
    }

    //method to clean up whenever the spell collides with the player.
    void OnCollisionEnter2D(Collision2D collision)
    {
        // Only an unparried shot's player contact is examined, and the player's m_parry flag at
        // that instant decides the reflection.
        if(!m_parried && collision.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            m_parried = collision.gameObject.GetComponent<Player>().m_parry;
            if (m_parried)
            {
                // A reflected shot gets its enemy collisions back so it can strike them.
                foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
                    Physics2D.IgnoreCollision(GetComponent<Collider2D>(), enemy.GetComponent<Collider2D>(), false);
                if(m_parent == null)
                {
                    return;
                }
            }
            // The new heading is the signed caster-to-shot angle plus Next(-15, 15), which
            // excludes 15 and so gives -15..14 degrees. This also runs for a failed parry, but
            // that shot is removed by the next block.
            Vector3 casterToSpellPosition = this.transform.position - m_parent.position;
            casterToSpellPosition.z = 0;
            m_angle = Vector3.Angle(new Vector3(1, 0, 0), casterToSpellPosition);
            if (casterToSpellPosition.y < 0)
            {
                m_angle = -m_angle;
            }

            modifier = rnd.Next(-15, 15);
            m_angle = m_angle + modifier;
        }
        // Precedence makes this (!m_parried && Player) || Terrain. Terrain ends the shot in any
        // state, while a player hit ends it only if the parry just checked above failed.
        if (!m_parried && collision.gameObject.layer == LayerMask.NameToLayer("Player") || collision.gameObject.layer == LayerMask.NameToLayer("Terrain"))
        {
            m_spellTrail.gameObject.SetActive(false);
            m_spellDestruction.GetComponent<SpriteRenderer>().color = this.gameObject.GetComponent<SpriteRenderer>().color;
            m_spellDestruction.transform.position = this.gameObject.transform.position;
            m_spellDestruction.SetActive(true);

            this.gameObject.SetActive(false);
            m_spellWarningImage.SetActive(false);
        }

        // Only a parried shot can hit enemies, since its ignore was lifted only on parry.
        if (m_parried && collision.gameObject.layer == LayerMask.NameToLayer("Enemy"))
        {
            m_spellTrail.gameObject.SetActive(false);
            m_spellDestruction.GetComponent<SpriteRenderer>().color = this.gameObject.GetComponent<SpriteRenderer>().color;
            m_spellDestruction.transform.position = this.gameObject.transform.position;
            m_spellDestruction.SetActive(true);

            this.gameObject.SetActive(false);
            m_spellTrail.gameObject.SetActive(false);
            this.gameObject.SetActive(false);
            m_spellWarningImage.SetActive(false);
        }
    }

    public void SetSpellTrail(Transform spellTrail)
    {
        m_spellTrail = spellTrail;
    }

    public void SetSpellDestruction(Transform spellDestruction)
    {
        m_spellDestruction = spellDestruction.gameObject;
    }

    /// <summary>
    /// Must run before the object is enabled.
    /// </summary>
    public void SetCaster(GameObject caster)
    {
        m_parent = caster.transform;
    }

    public void SetPlayerPosition(Vector3 position)
    {
        m_playerPosition = position;
    }

    public DamageType GetDamageType()
    {
        return m_damageType;
    }

	/// <summary>
	/// Unity calls this for each camera about to render the visible object. The first call latches
	/// the flag until the next OnEnable and hides the warning, so the marker does not return if the
	/// shot later leaves view.
	/// </summary>
	private void OnWillRenderObject()
	{
		if (!m_isBeingRendered)
		{
			m_isBeingRendered = true;
			print(this.gameObject.name + " is being rendered from now on");
			m_spellWarningImage.SetActive(false);
		}
	}

	public bool IsBeingRendered()
	{
		return m_isBeingRendered;
	}
}
