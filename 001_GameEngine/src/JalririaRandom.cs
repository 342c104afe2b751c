/*
 * Locks one shared System.Random for each call. Range returns values from min up to, but not
 * including, max.
 */
using UnityEngine;

public static class JalririaRandom
{
    static System.Random random = new System.Random();

    public static int Range(int min, int max)
    {
        lock (random) {
            return random.Next(min, max);
        }
    }
}
