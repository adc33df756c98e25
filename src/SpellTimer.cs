using UnityEngine;

/// <summary>
/// Sits on the SpellDestruction child and returns the whole spell to its pool when the timer
/// reaches zero.
/// </summary>
public class SpellTimer : MonoBehaviour
{
    [SerializeField]
    private float timer;
    private float m_duration;

    private void Awake()
    {
        m_duration = timer;
    }

    //destroy instantiates gameObject after specific amount of time.
    private void Update()
    {
        timer -= Time.deltaTime;
        if(timer <= 0)
        {
            // The next use of the pooled spell starts with the full time again.
            timer = m_duration;
            gameObject.SetActive(false);
            GameObject spellParent = transform.parent.gameObject;
            // The pool is found from the grandparent; anything not under a spellPool is assumed to
            // belong to the enemy pool.
            if(spellParent.transform.parent.GetComponent<spellPool>() == null)
            {
                enemySpellPool.Instance.DeactivateSpell(spellParent);
            }
            else
            {
                spellPool.Instance.DeactivateSpell(spellParent);
            }
        }
    }
}
