using System;

/// <summary>
/// The world's seeded random numbers (World.RandomRange / RandomRate go through it), so a seed
/// repeats a world.
/// </summary>
public static class KMathUtl
{
    static Random s_Random = new Random();

    public static void SetRandomSeed(int seed)
    {
        s_Random = new Random(seed);
    }

    /// <summary>
    /// A float in [a, b).
    /// </summary>
    public static float Random(float a, float b)
    {
        return a + (float)s_Random.NextDouble() * (b - a);
    }

    /// <summary>
    /// An int in [a, b): b is excluded; b &lt;= a gives a.
    /// </summary>
    public static int Random(int a, int b)
    {
        return b <= a ? a : s_Random.Next(a, b);
    }

    /// <summary>
    /// A normally distributed number of mean a and standard deviation b (Box-Muller).
    /// </summary>
    public static float GetNumberInNormalDistribution(float a, float b)
    {
        double u1 = 1.0 - s_Random.NextDouble();
        double u2 = s_Random.NextDouble();
        return a + b * (float)(Math.Sqrt(-2.0 * Math.Log(u1)) * Math.Cos(2.0 * Math.PI * u2));
    }
}
