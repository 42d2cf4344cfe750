/*
 * Gives repeatable random numbers. Init fills a table of 32768 values once from a seeded
 * UnityEngine.Random, and a later Init keeps the existing table. The seed is a cursor into the
 * table that wraps at its end, so saving and restoring it with GetSeed and SetSeed replays the
 * sequence. Init must run before the other calls.
 */
using UnityEngine;

public class RandomManager
{
    private int randomCount = 32768;

    private int seed;

    private float[] numbers;

    public void Init(int initSeed)
    {
        if (numbers == null)
        {
            numbers = new float[randomCount];
            UnityEngine.Random.InitState(initSeed);
            for (int index = 0; index < randomCount; index++)
            {
                float randomNumber = 1f;
                // Rejects values near 1, so every entry is below 1 and RandomInt(6) yields 0 to 5;
                // e.g. 0.51 gives floor(3.06) = 3.
                while (Mathf.Approximately(randomNumber, 1f))
                {
                    randomNumber = UnityEngine.Random.value;
                }
                numbers[index] = randomNumber;
            }
        }
    }

    public void SetSeed(int newSeed)
    {
        seed = (int)Mathf.Clamp((float)newSeed, 0f, (float)numbers.Length - 1);
    }

    public int GetSeed()
    {
        return seed;
    }

    public float Random()
    {
        seed = (int)Mathf.Clamp((float)seed, 0f, (float)numbers.Length - 1);
        float randomNumber = numbers[seed];
        IncrementSeed();
        return randomNumber;
    }

    public float RangeFloat(float min, float max)
    {
        float randomNumber = numbers[seed] * (max - min) + min;
        IncrementSeed();
        return randomNumber;
    }

    public int RandomInt(int range)
    {
        return (int)Mathf.Floor(Random() * range);
    }

    private void IncrementSeed()
    {
        seed = (seed + 1) % randomCount;
    }

    public int TotalSeeds()
    {
        return randomCount;
    }
}
