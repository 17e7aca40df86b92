/*
 * Adds an in-place list shuffle and a helper that destroys every child of a transform, choosing
 * the destroy call by play state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Extension methods for lists and transforms.
/// </summary>
public static class ExtensionMethods
{
    static System.Random rng = new System.Random();

    /// <summary>
    /// Fisher–Yates: each pass swaps slot n with a random index in 0..n, so every order is equally
    /// likely; lists of 0 or 1 items stay unchanged.
    /// </summary>
    public static void Shuffle<T>(this IList<T> list)
    {
        int n = list.Count;
        while (n > 1)
        {
            n--;
            int k = rng.Next(n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    public static void DeleteChildren(this Transform transform)
    {
        // Walks from the last child down, so indices stay valid when DestroyImmediate removes
        // children at once.
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            var child = transform.GetChild(i).gameObject;

            if (Application.isPlaying)
            {
                Component.Destroy(child);
            }
            else
            {
                Component.DestroyImmediate(child);
            }
        }
    }
}
