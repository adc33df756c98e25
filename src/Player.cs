/*
 * Runs the player's health, spells, parry and item pickup. Update advances the invincibility and
 * shot timers, runs CastSpell and Parry, then starts Death once health is zero. Hits from
 * collision and trigger callbacks go through TakeDamage, which respects an invincibility window
 * and animates a heart falling away. HealPlayer animates a heart back in. The two heart coroutines
 * wait on each other through m_losingHealth and m_gainingHealth.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;

public class Player : MonoBehaviour
{
    /// <summary>
    /// Static, so the value survives the scene load to EndScreen that Death performs.
    /// </summary>
    public static EndMenu.State state;

    [SerializeField]
    private int m_health = 4;

    [SerializeField]
    private UI_Inventory m_uIinventory;

    [SerializeField]
    private UnityEngine.UI.Image m_chargeBar;

    [SerializeField]
    private GameObject m_fullHearths;

    private SpriteRenderer m_Sprite;
    /// <summary>
    /// The first entry has full alpha and the second alpha 0, so Flash alternates between a visible
    /// and an invisible sprite.
    /// </summary>
    private Color[] m_colors = { new Color(255,255,255,255), new Color(255,255,255,0)};
    private Inventory m_inventory;
    private ItemWorld m_itemFound;
    [SerializeField]
    private bool m_isInvis;
    [SerializeField]
    private float m_InvisTime = 1.5f;
    /// <summary>
    /// Seconds since the last heart was lost. It gates both new damage and the end of
    /// invincibility.
    /// </summary>
    private float m_timePassed;
    [SerializeField]
    private GameObject m_respawnPoint;

    bool playerDead = false;

    [SerializeField]
    private GameObject m_spellPool;

    private bool m_canShoot = true;
    private float m_timeBetweenShots = 0.5f;

    Animator m_animator;
    ParticleSystem m_particleSystem;

    /// <summary>
    /// Shots still owed by the current spell; a new cast is allowed only at zero.
    /// </summary>
    int m_numberOfShots;
    float m_shotTimer;

    public bool m_parry = false;
    private bool m_canParry = true;
    private float m_parryCooldown = 1.5f;
    private float m_parryCooldownTimer;
    private float m_parryTime = 1f;
    private float m_parryTimer = 0f;

    bool m_losingHealth = false;
    bool m_gainingHealth = false;

    private void Start()
    {
        m_animator = GetComponent<Animator>();
        m_inventory = new Inventory();
        m_uIinventory.SetInventory(m_inventory);
        m_uIinventory.SetPlayer(this);
        m_Sprite = GetComponent<SpriteRenderer>();
        m_particleSystem = transform.Find("PartSystem").GetComponent<ParticleSystem>();
        m_particleSystem.transform.gameObject.SetActive(false);
    }

    private void Update()
    {
        m_timePassed += Time.deltaTime;
        m_shotTimer += Time.deltaTime;

        CastSpell();
        Parry();

        // playerDead stops Death from being started again on each frame during its 0.45 s wait.
        if (m_health <= 0 && playerDead == false)
            StartCoroutine(Death());

        // m_isInvis clears 0.3 s after the damage cooldown. Since TakeDamage needs both, with the
        // default 1.5 s a new heart can be lost only after 1.8 s.
        if (m_timePassed > m_InvisTime + 0.3f)
            m_isInvis = false;

        // Falling below y = -20 returns the player to m_respawnPoint without any damage.
        if (transform.position.y < -20)
            transform.position = m_respawnPoint.transform.position;
    }

    private IEnumerator Death()
    {
        playerDead = true;
        AudioManager.GetInstance().PlaySFXAt("player_death", transform.position);
        yield return new WaitForSeconds(0.45f);
        state = EndMenu.State.Defeat;
        SceneManager.LoadScene("EndScreen");
    }

    public void TakeDamage(bool playSound = true)
    {
        if ((m_timePassed > m_InvisTime  && m_isInvis == false))
        {
            // The icon is picked before the decrement: at 4 health, child 3 falls away and health
            // becomes 3.
            StartCoroutine(LoseHeart(m_fullHearths.transform.GetChild(m_health - 1).gameObject));
            m_health--;
            m_timePassed = 0;
            m_isInvis = true;
        }

        if(playSound == true)
        {
            AudioManager.GetInstance().PlaySFXAt("player_damaged", transform.position);
        }

        // Flash starts on every call, even when the hit was ignored, but it only blinks while
        // m_isInvis is true.
        StartCoroutine(Flash(0.05f));
    }

    private IEnumerator LoseHeart(GameObject lostHeart)
    {
        // Waits out a running GainHeart so the two animations never move hearts at the same time.
        while (m_gainingHealth)
        {
            yield return null;
        }

        m_losingHealth = true;

        // Works in viewport space so the fall curve is the same on any screen size.
        Vector3 initPosition = Camera.main.ScreenToViewportPoint(lostHeart.GetComponent<RectTransform>().position);

        float yPos = initPosition.y;
        float trailCalcTime = 0f;
        float alphaMod = 0f;

        while (yPos > -10f)
        {
            trailCalcTime += (Time.deltaTime * 2f);
            // The offset is 0.5t² - t³, with t running at twice real time. The heart rises
            // slightly, peaks at t = 1/3, is 0.5 lower at t = 1, and the loop ends once y is below
            // -10.
            yPos = initPosition.y + (0.5f * Mathf.Pow(trailCalcTime, 2f) - Mathf.Pow(trailCalcTime, 3f));
            lostHeart.GetComponent<RectTransform>().position = Camera.main.ViewportToScreenPoint(new Vector3(initPosition.x, yPos, 0f));

            alphaMod += 1f * Time.deltaTime;

            Image lostHeartImage = lostHeart.GetComponent<Image>();
            // Round(alphaMod) stays 0 for about half a second, then subtracts 1 per frame, so the
            // heart vanishes in one step.
            lostHeartImage.color -= new Color(0, 0, 0, Mathf.Round(alphaMod));
            yield return null;
        }
        yield return new WaitForSeconds(0.5f);
        // Hidden, then its colour and position are restored so GainHeart can bring the same icon
        // back.
        lostHeart.SetActive(false);
        lostHeart.GetComponent<Image>().color = Color.white;
        lostHeart.GetComponent<RectTransform>().position = Camera.main.ViewportToScreenPoint(initPosition);

        m_losingHealth = false;
    }

    private void CastSpell()
    {
        GameObject spellObject;
        Item[] inventoryItems;

        // Read every frame, whether or not a cast happens.
        inventoryItems = Item_Selector.Instance.GetItems();

        // The first click casts from the three selected items, and the remaining shots from that
        // spell fire one by one on the timer below. A click while the game is paused casts nothing.
        if (Time.timeScale > 0 && m_canShoot && Input.GetKeyDown(KeyCode.Mouse0) && m_numberOfShots == 0)
        {
            m_chargeBar.gameObject.SetActive(false);
            // Set before the item check, so a click with missing items still locks shooting. The
            // lock clears once the timer passes m_timeBetweenShots with no shots left.
            m_canShoot = false;
            m_shotTimer = 0;

            Item_Selector.Instance.HighlightEmptySlots();

            if (inventoryItems[0] == null || inventoryItems[1] == null || inventoryItems[2] == null)
            {
                Debug.Log("Cannot cast a spell with less than three items.");
                return;
            }

            // This cast fires the first shot, which is why the shot count read from it is
            // decremented once below.
            spellPool.Instance.CastSpell(out spellObject, gameObject, true);

            m_numberOfShots = spellObject.GetComponent<ItemProperties>().GetNumberOfShots();

            m_timeBetweenShots = spellObject.GetComponent<ItemProperties>().GetTimeBetweenShots();

            // The three selected items are consumed only after the spell has been cast.
            m_inventory.RemoveItem(inventoryItems[0]);
            m_inventory.RemoveItem(inventoryItems[1]);
            m_inventory.RemoveItem(inventoryItems[2]);

            m_numberOfShots--;

            Item_Selector.Instance.CheckForResssources();
        }

        // Example with 3 shots and a 0.5 s delay: the click fires one, then one fires at 0.5 s and
        // one at 1.0 s. Shooting unlocks at 1.5 s.
        if (m_shotTimer >= m_timeBetweenShots && m_numberOfShots > 0)
        {
            m_particleSystem.transform.gameObject.SetActive(false);
            m_chargeBar.gameObject.SetActive(false);
            m_chargeBar.transform.parent.gameObject.SetActive(false);
            m_shotTimer = 0;
            m_numberOfShots--;

            spellPool.Instance.CastSpell(out spellObject, gameObject, false);
        }

        if (m_shotTimer >= m_timeBetweenShots && m_numberOfShots == 0)
            m_canShoot = true;

        // Between shots the bar drains: 0.2 s into a 0.5 s delay gives fillAmount 1 - 0.4 = 0.6.
        if (m_numberOfShots >= 1 && m_shotTimer <= m_timeBetweenShots)
        {
            m_particleSystem.transform.gameObject.SetActive(true);
            m_chargeBar.gameObject.SetActive(true);
            m_chargeBar.transform.parent.gameObject.SetActive(true);
            m_chargeBar.fillAmount = 1f - m_shotTimer / m_timeBetweenShots;
        }
    }

    private void Parry()
    {
        // The cooldown only counts while not parrying. A parry lasts m_parryTime (1 s) and then
        // needs m_parryCooldown (1.5 s) before the next. m_canParry starts true, so the first
        // parry is available at once.
        if (!m_parry)
        {
            m_parryCooldownTimer += Time.deltaTime;

            if (m_parryCooldownTimer >= m_parryCooldown)
                m_canParry = true;

            if (Input.GetKeyDown(KeyCode.Mouse1) && m_canParry)
            {
                m_parry = true;
                m_animator.SetTrigger("ParryTrigger");
                m_animator.SetBool("isParrying", true);
                m_Sprite.material.SetInt("_ShieldActive", 1);
            }
        }
        else
        {
            m_parryTimer += Time.deltaTime;

            if (m_parryTimer >= m_parryTime)
            {
                m_parry = false;
                m_parryTimer = 0;
                m_canParry = false;
                m_animator.SetBool("isParrying", false);
                m_parryCooldownTimer = 0;
                m_Sprite.material.SetInt("_ShieldActive", 0);
            }  
        }
    }

    public Vector2 GetPosition()
    {
        return transform.position;
    }

    /// <summary>
    /// Only a "Spell" collision can be parried; it is flagged on its EnemySpellScript instead of
    /// dealing damage. Attacks and enemies always hurt on this path.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Attack" || collision.gameObject.tag == "Enemy" || collision.gameObject.tag == "Spell")
        {
            if (m_parry == true && collision.gameObject.tag == "Spell")
            {
                collision.gameObject.GetComponent<EnemySpellScript>().m_parried = true;
                return;
            }
            TakeDamage();
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Any trigger carrying ItemWorld is collected. The field keeps the latest lookup, which
        // may be null.
        m_itemFound = collision.GetComponent<ItemWorld>();

        if (m_itemFound != null)
        {
            m_inventory.AddItem(m_itemFound.GetItem());
            AudioManager.GetInstance().PlaySFXAt("item_collected", collision.transform.position);
            m_itemFound.DestroySelf();
        }

        // On the trigger path, a parried "Attack" is flagged on its EnemySpellScript instead of
        // dealing damage.
        if (collision.gameObject.tag == "Attack")
        {
            if (m_parry == true)
            {
                collision.gameObject.GetComponent<EnemySpellScript>().m_parried = true;
            }
            else
            {
                TakeDamage();
            }
        }
    }

    private IEnumerator Flash(float intervalTime)
    {
        var elapsedTime = 0f;
        var index = 0;

        // m_isInvis is checked again after each wait, so blinking stops within one interval of
        // Update clearing it.
        while (m_isInvis)
        {
            m_Sprite.color = m_colors[index % 2];
            elapsedTime += Time.deltaTime;
            index++;
            yield return new WaitForSeconds(intervalTime);

        }

        if (m_isInvis == false)
            m_Sprite.color = Color.white;
    }

    public int GetHealth()
    {
        return m_health;
    }

    public void HealPlayer()
    {
        // Health rises only while it is 4 or less. For example, 2 becomes 3, and child 2 slides
        // in.
        m_health = m_health <= 4 ? m_health + 1 : m_health;
        StartCoroutine(GainHeart(m_fullHearths.transform.GetChild(m_health - 1).gameObject));
        Debug.Log(m_health);
    }

    private IEnumerator GainHeart(GameObject gainedHeart)
    {
        while (m_losingHealth)
        {
            yield return null;
        }

        m_gainingHealth = true;

        Vector3 initPosition = Camera.main.ScreenToViewportPoint(gainedHeart.GetComponent<RectTransform>().position);
        // The heart starts one viewport width to the right of its slot.
        Vector3 startingPosition = initPosition + new Vector3(1, 0f, 0f);

        float xPos = startingPosition.x;
        float trailCalcTime = 0f;
        float alphaMod = 0f;

        // Alpha starts far below zero, so the heart enters invisible and fades in as alphaMod
        // grows.
        gainedHeart.GetComponent<Image>().color = Color.white - new Color(0, 0, 0, 255);
        gainedHeart.SetActive(true);


        while (xPos >= initPosition.x)
        {
            trailCalcTime += (Time.deltaTime * 2f);
            // x = start - 1.1·t^(1/4) moves fast at first, then slows. It reaches the slot when t
            // is about 0.68, roughly 0.34 s of real time.
            xPos = startingPosition.x - (1.1f * Mathf.Pow(trailCalcTime, 1/4f));
            gainedHeart.GetComponent<RectTransform>().position = Camera.main.ViewportToScreenPoint(new Vector3(xPos, initPosition.y, 0f));

            alphaMod += 250f * Time.deltaTime;

            Image gainedHeartImage = gainedHeart.GetComponent<Image>();
            gainedHeartImage.color += new Color(0, 0, 0, Mathf.Round(alphaMod));
            yield return null;
        }
        // Snaps to the exact final colour and slot, because the loop stops just past it.
        gainedHeart.GetComponent<Image>().color = Color.white;
        gainedHeart.GetComponent<RectTransform>().position = Camera.main.ViewportToScreenPoint(initPosition);
        m_gainingHealth = false;

    }
}
