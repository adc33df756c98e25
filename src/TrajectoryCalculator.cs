/*
 * Supplies path functions that turn elapsed time into a local offset, with x along the shot and y
 * sideways. The spell scripts scale that offset by speed and rotate it toward their aim. Both
 * modifiers stay 1 in this code.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions;

public class TrajectoryCalculator : MonoBehaviour
{
    public enum Trajectories { sine, upDown, loops, straight, zigZag, meteorite };

    Vector2 m_startingPosition = Vector2.zero;

    private float m_xModifier = 1;
    private float m_speedModifier = 1;


    public Vector2 FlyStraight(float x, bool inverted = false)
    {
        x *= m_xModifier;
        return new Vector2(x, m_startingPosition.x) * m_speedModifier;
    }

    public Vector2 FlySine(float x, bool inverted = false)
    {
        x *= m_xModifier;
        Vector2 temp = Vector2.zero;
        temp.x += x;
        // Amplitude 0.04, period 2π/15 ≈ 0.42 s; at x = 0.1, sin(1.5) ≈ 0.997 gives y ≈ 0.04.
        temp.y = Mathf.Sin(15 * x) * 0.04f;
        if (inverted)
        {
            temp.y *= -1;
        }
        return temp * m_speedModifier;
    }

    public Vector2 UpStairs(float x, bool inverted = false)
    {
        x *= m_xModifier;
        Vector2 temp = Vector2.zero;
        temp.x = x;
        temp.y = (float)Math.Ceiling(Mathf.Sin(20 * Math.Abs(x)) / 20);
        if (temp.y > 0.1f)
        {
            temp.y = 0.1f;
        }
        temp.y += 0.05f;
        return temp;


    }
    public Vector2 DownStairs(float x, bool inverted = false)
    {
        x *= m_xModifier;
        Vector2 temp = Vector2.zero;
        temp.x += x;
        // Floor of a value in [-0.03, 0.03] gives -1 when the sine is negative, else 0.
        temp.y = (float)Math.Floor((Mathf.Sin(700 * Math.Abs(x)) * 0.03f));
        return temp * m_speedModifier;
    }

    public Vector2 SwitchingLanes(float x, bool inverted = false)
    {
        x *= m_xModifier;
        Vector2 temp = Vector2.zero;
        temp.x = x;
        // Ceiling of sin(20x)/20 is 1 or 0, which is clamped and shifted to lanes 0.15 or 0.05. x
        // = 0.1 gives 0.15, and x = 0.2 gives 0.05.
        temp.y = (float)Math.Ceiling(Mathf.Sin(20 * x) / 20);
        if (temp.y > 0.1f)
        {
            temp.y = 0.1f;
        }
        temp.y += 0.05f;
        return temp;
    }

    public Vector2 ZigZag(float x, bool inverted = false)
    {
        x *= m_xModifier;
        Vector2 temp = Vector2.zero;
        temp.x = x;
        int checkUnit = 1;
        float checkLineValue = checkUnit / 2f;
        // For x ≥ 0 this is a triangle wave of period 1: y = f below 0.5 and 1 − f above, where f
        // is the fraction of x. x = 1.3 gives (0.13, 0.03) after dividing by 10.
        int checkLine = (int)Math.Abs(x / checkUnit);
        if (x - (checkLine * checkUnit) < checkLineValue)
        {
            temp.y = x - (checkLine * checkUnit);
        }
        else if (x - (checkLine * checkUnit) >= checkLineValue)
        {
            temp.y = checkLineValue - ((x - (checkLine * checkUnit + checkLineValue)));
        }
        temp = temp / 10;
        Debug.Log(temp);
        return temp;
    }
}
