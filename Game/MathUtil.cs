/*
 * Wraps UnityEngine.Random for ranges and percent rolls.
 */
using UnityEngine;

public class MathUtil
{
    /// <summary>
    /// Both ends included.
    /// </summary>
    public static int random(int min, int max)
    {
        return Random.Range(min, max + 1);
    }

    public static float random(float min, float max)
    {
        return Random.Range(min, max);
    }

    public static bool Chance(int percent)
    {
        // Draws 0 to 99, so Chance(30) holds for 30 of 100 values.
        return Random.Range(0, 100) < percent;
    }
}
