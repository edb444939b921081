/*
 * Shuffles lists and arrays in place with a Fisher–Yates pass, using System.Random. Picks a random
 * element with Unity's generator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

internal static class URandomExtensions
{
	public static void Shuffle<T>(this System.Random rng, T[] array)
	{
		int n = array.Length;
		while (n > 1)
		{
			// Next(n--) draws k below the old n and then decrements, so the last unshuffled slot
			// swaps with a slot at or before it; zero or one item means no swaps.
			int k = rng.Next(n--);
			T temp = array[n];
			array[n] = array[k];
			array[k] = temp;
		}
	}

    public static void Shuffle<T>(this System.Random rng, List<T> list)
    {
        int n = list.Count;
        while (n > 1)
        {
            int k = rng.Next(n--);
            T temp = list[n];
            list[n] = list[k];
            list[k] = temp;
        }
    }
}

public class URandom
{
    public static void shuffleArray<T>(List<T> arr)
    {
        System.Random rnd = new System.Random();
        rnd.Shuffle(arr);
    }

    public static void shuffleArray<T>(T[] arr)
    {
        System.Random rnd = new System.Random();
        rnd.Shuffle(arr);
    }

    public static T getArrayRandomElement<T>(List<T> arr)
    {
        // With int bounds, Range excludes the upper one; an empty list fails on indexing.
        int index = UnityEngine.Random.Range(0, arr.Count);
        return arr[index];
    }

    public static T getArrayRandomElement<T>(T[] arr)
    {
        int index = UnityEngine.Random.Range(0, arr.Length);
        return arr[index];
    }
}
