/*
 * Keeps an enemy's visible and gameplay status in step with BlackBoard.status. GiveStatus may
 * write a new status after an elemental hit. On the next Update the mismatch loads the matching
 * asset, resets its timers and swaps the material. While the status is not Normal, each frame
 * either ticks damage or applies a movement or attack restriction once. When the duration runs
 * out, the status is set back to Normal and the restrictions are undone. Nothing runs while the
 * enemy is dying or unconscious.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BlackBoard))]
public class StatusEffectManagement : MonoBehaviour
{
    /// <summary>
    /// Searched by effect. The loop has no break, so if two assets share an effect, the last one
    /// wins.
    /// </summary>
    [SerializeField]
    private List<StatusEffectData> possibleStatusEffects;
    /// <summary>
    /// Assigned in Awake so Update has a non-null effect to compare on the first frame.
    /// </summary>
    [SerializeField]
    private StatusEffectData normal;
    private BlackBoard board;

    private StatusEffectData currentStatusEffect;
    private float durationTimer;
    private float tickTimer;
    /// <summary>
    /// Guards StatusOverTimeEffect so the slow subtraction happens once per effect and not every
    /// frame.
    /// </summary>
    private bool oneTime;
    /// <summary>
    /// Picks the slow material. Water gives snow and air gives wind.
    /// </summary>
    private DamageType lastAttackDamageType;
    
    private void Update()
    {
        if (board.enemyState != EnemyState.Die && board.enemyState != EnemyState.Unkonsiouss)
        {
            // board.status is written by GiveStatus and CheckIfStatusStillActive, so any change
            // there is picked up here on the next frame.
            if(currentStatusEffect.effect != board.status)
                UpdateStatusEffect();

            if(currentStatusEffect.effect != StatusEffect.Normal)
            {
                HandleStatusEffect();
                CheckIfStatusStillActive();
            }
        }
    }

    private void UpdateStatusEffect()
    {
        oneTime = false;
        foreach (StatusEffectData statusEffect in possibleStatusEffects)
        {
            if(board.status == statusEffect.effect)
            {
                currentStatusEffect = statusEffect;
                durationTimer = statusEffect.effectDuration;
                // The first damage tick comes one full tick after the effect starts. For example,
                // with a tickDuration of 2, the first DealDamage happens after about 2 seconds.
                tickTimer = statusEffect.tickDuration;
                ChangeMaterial();
            }
        }
    }

    private void ChangeMaterial()
    {
        Material changeTo = board.originalMaterial;

        switch (currentStatusEffect.effect)
        {
            case StatusEffect.Normal:
                changeTo = board.originalMaterial;
                break;
            case StatusEffect.Burn:
                changeTo = board.burnedMaterial;
                break;
            case StatusEffect.Paralyzed:
                changeTo = board.paralyzedMaterial;
                break;
            case StatusEffect.Poison:
                changeTo = board.poisonMaterial;
                break;
            case StatusEffect.Spellbound:
                changeTo = board.spellboundMaterial;
                break;
            case StatusEffect.Slow:
                // Other elements leave changeTo as the original material.
                switch (lastAttackDamageType)
                {
                    case DamageType.water:
                        changeTo = board.slowedSnowMaterial;
                        break;
                    case DamageType.air:
                        changeTo = board.slowedWindMaterial;
                        break;
                }
                break;
            default:
                changeTo = board.originalMaterial;
                break;
        }

        StartCoroutine(StatusVisualEffect(changeTo));
    }

    /// <summary>
    /// Waits frame by frame while BaseEnemyAi reports it is being damaged, so the hit visuals are
    /// not overwritten. The status material is applied afterwards.
    /// </summary>
    private IEnumerator StatusVisualEffect(Material changeTo)
    {
        while (gameObject.GetComponent<BaseEnemyAi>().CheckIfGettingDamaged())
            yield return null;

        gameObject.GetComponent<SpriteRenderer>().material = changeTo;
    }

    private void HandleStatusEffect()
    {
        if (currentStatusEffect.isDamageOverTime)
            DamageOverTimeEffect();
        if (currentStatusEffect.isSlowed || currentStatusEffect.isStunned || currentStatusEffect.isRooted)
            if(!oneTime)
                StatusOverTimeEffect();
    }

    private void DamageOverTimeEffect()
    {
        tickTimer -= Time.deltaTime;
        if (tickTimer <= 0f)
        {
            tickTimer = currentStatusEffect.tickDuration;
            gameObject.GetComponent<BaseEnemyAi>().DealDamage(currentStatusEffect.damagePerTick);
        }
    }

    private void StatusOverTimeEffect()
    {
        switch (currentStatusEffect.effect)
        {
            case StatusEffect.Paralyzed:
                board.canAttack = false;
                board.canMove = false;
                break;
            case StatusEffect.Spellbound:
                board.canMove = false;
                break;
            case StatusEffect.Slow:
                // This is undone only by the matching add in CheckIfStatusStillActive, so the
                // slowValue must not change while the slow is active.
                board.movementSpeed -= currentStatusEffect.slowValue;
                break;
        }
        oneTime = true;
    }

    private void CheckIfStatusStillActive()
    {
        // For example, with an effectDuration of 3, the status is cleared after about 3 seconds of
        // frames.
        durationTimer -= Time.deltaTime;
        if(durationTimer <= 0f)
        {
            // Setting Normal here makes the next Update call UpdateStatusEffect to load the Normal
            // asset from the list.
            board.status = StatusEffect.Normal;
            if(currentStatusEffect.isSlowed || currentStatusEffect.isStunned || currentStatusEffect.isRooted)
            {
                // Both flags are restored even if the effect blocked only movement.
                board.canMove = true;
                board.canAttack = true;
                if (currentStatusEffect.isSlowed)
                    board.movementSpeed += currentStatusEffect.slowValue;

            }
            
            ChangeMaterial();
        }
    }

    private void Awake()
    {
        board = GetComponent<BlackBoard>();
        currentStatusEffect = normal;
    }

    /// <summary>
    /// Only applies when the enemy has no status, so a hit during an active effect is ignored.
    /// Integer division turns resistance into extra odds. With a resistance of 25, cooldown is 2
    /// and Random.Range(0,5) hits 0 one time in 5. With no resistance, the chance is 1 in 3.
    /// </summary>
    public void GiveStatus(DamageType dmg)
    {
        StatusEffect effect = StatusEffect.Normal;
        int resistance = 0;

        if (board.status == StatusEffect.Normal)
        {
            // Cleared so the next effect's restriction is applied once more.
            oneTime = false;
            switch (dmg)
            {
                case DamageType.fire:
                    effect = StatusEffect.Burn;
                    if (board.resistingFire)
                        resistance = board.resistanceFire;
                    break;
                case DamageType.water:
                    effect = StatusEffect.Slow;
                    if (board.resistingWater)
                        resistance = board.resistanceWater;
                    break;
                case DamageType.air:
                    effect = StatusEffect.Slow;
                    if (board.resistingAir)
                        resistance = board.resistanceAir;
                    break;
                case DamageType.earth:
                    effect = StatusEffect.Spellbound;
                    if (board.resistingEarth)
                        resistance = board.resistanceEarth;
                    break;
                case DamageType.dark:
                    effect = StatusEffect.Poison;
                    if (board.resistingDark)
                        resistance = board.resistanceDark;
                    break;
                case DamageType.holy:
                    effect = StatusEffect.Paralyzed;
                    if (board.resistingHoly)
                        resistance = board.resistanceHoly;
                    break;
                default: break;
            }
            int cooldown = resistance / 10;
            if (UnityEngine.Random.Range(0, 3+cooldown) == 0)
            {
                board.status = effect;
                lastAttackDamageType = dmg;
            }
        }
    }
}
