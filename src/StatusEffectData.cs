/*
 * Defines the shared enums for statuses, elements, enemy states and types, and an asset class for
 * one status effect. A designer picks an effect and tunes its duration, tick damage or slow
 * amount, and OnValidate derives the read-only flags from that choice. StatusEffectManagement
 * finds the asset whose effect matches the enemy's current status and reads those flags to decide
 * how to apply it.
 */
using System;
using UnityEngine;

#region ENUMS

public enum StatusEffect
{
    Normal,
    Burn,
    Slow,
    Paralyzed,
    Poison,
    Spellbound,
}

public enum DamageType
{
    fire,
    water,
    air,
    earth,
    dark,
    holy,
}

public enum EnemyState
{
    Standby,
    Wander,
    Chase,
    Flee,
    MeleeAttack,
    RangedAttack,
    Die,
    TPose,
    Unkonsiouss,
}

public enum EnemyType
{
    Melee,
    Ranged,
}

/// <summary>
/// The lower-cased name prefixes the monster's sound names, as in "frog_attack".
/// </summary>
public enum MonsterType
{
    Default,
    Frog,
}

public enum Rarity
{
    Common,
    Uncommon,
    Rare,
}

/// <summary>
/// How many melee spawn points the board's children give; a board with none hides its combat stats.
/// </summary>
public enum BlackBoardType
{
    Enemy_1SpawnPoint,
    Enemy_2SpawnPoints,
    Enemy_NoSpawnPoints,
}
#endregion

/// <summary>
/// One asset per effect; the runtime picks the asset by its effect value, so each effect needs its
/// own asset.
/// </summary>
[CreateAssetMenu(fileName = "Effect.asset", menuName = "StatusEffect/Effect")]
public class StatusEffectData : ScriptableObject
{
    [Header("Overview")]
    public StatusEffect effect;
    [Range(1, 10)]
    public float effectDuration;


    [Header("Effect")]

    [ReadOnly]
    public bool isStunned;
    [ReadOnly]
    public bool isRooted;
    [ReadOnly]
    public bool isSlowed;
    [ReadOnly]
    public bool isDamageOverTime;
    [ReadOnly]
    public DamageType damageType;
    [ConditionalHide("isDamageOverTime", true)]
    [Range(1, 10)]
    public float damagePerTick;
    [ConditionalHide("isDamageOverTime", true)]
    [Range(1, 10)]
    public float tickDuration;
    /// <summary>
    /// StatusEffectManagement subtracts this from the enemy's movement speed once when the slow
    /// starts and adds it back when the slow ends.
    /// </summary>
    [ConditionalHide("isSlowed", true)]
    [Range(0.1f,10)]
    public float slowValue;

    /// <summary>
    /// Runs in the editor whenever a value changes. Each branch sets all four flags, so switching
    /// from Burn to Slow also clears isDamageOverTime. Only Burn and Poison set damageType (fire
    /// and dark); the other effects leave it as it was.
    /// </summary>
    private void OnValidate()
    {
        if (effect == StatusEffect.Normal)
        {
            isSlowed = false;
            isStunned = false;
            isRooted = false;
            isDamageOverTime = false;
        }
        else if (effect == StatusEffect.Slow)
        {
            isSlowed = true;
            isStunned = false;
            isRooted = false;
            isDamageOverTime = false;
        }
        else if (effect == StatusEffect.Paralyzed)
        {
            isSlowed = false;
            isStunned = true;
            isRooted = false;
            isDamageOverTime = false;
        }
        else if (effect == StatusEffect.Spellbound)
        {
            isSlowed = false;
            isStunned = false;
            isRooted = true;
            isDamageOverTime = false;
        }
        else if (effect == StatusEffect.Burn)
        {
            isSlowed = false;
            isStunned = false;
            isRooted = false;
            isDamageOverTime = true;
            damageType = DamageType.fire;
        }
        else if (effect == StatusEffect.Poison)
        {
            isSlowed = false;
            isStunned = false;
            isRooted = false;
            isDamageOverTime = true;
            damageType = DamageType.dark;
        }
    }
}
