/*
 * Holds one item's inspector-set spell settings and exposes them through getters. SpellComponent
 * takes the damage type from its first item and the path from the second. It takes speed, shot
 * count and shot gap from the third, and sums the lifetimes of all three.
 */
using System;
using UnityEngine;

public class ItemProperties : MonoBehaviour
{
    [SerializeField]
    private DamageType m_damageType;
    [SerializeField]
    [Range(2, 10)]
    private float m_flightSpeed = 5f;
    [SerializeField]
    private TrajectoryCalculator.Trajectories m_trajectory;
    [SerializeField]
    [Range(1, 10)]
    private int m_nrOfShots;
    [SerializeField]
    [Range(0.5f, 2f)]
    private float m_timeBetweenShots;
    [SerializeField]
    [Range(0.1f, 2f)]
    private float m_lifeTime;

    public TrajectoryCalculator.Trajectories GetTrajectory()
    {
        return m_trajectory;
    }
    public DamageType GetDamageType()
    {
        return m_damageType;
    }

    public int GetNumberOfShots()
    {
        return m_nrOfShots;
    }

    public float GetTimeBetweenShots()
    {
        return m_timeBetweenShots;
    }

    public float GetLifeTime()
    {
        return m_lifeTime;
    }
    public float GetFlightSpeed()
    {
        return m_flightSpeed;
    }
}
