/*
 * Adds two List helpers: one picks a random element with an exclusive upper index, the other
 * removes entries that are null or whose Equals(null) returns true.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ListExtensions
{
    public static T RandomItem<T>(this List<T> list)
    {
        return list[Random.Range(0, list.Count)];
    }

    public static void CheckEmptyItems<T>(this List<T> list)
    {
        list.RemoveAll(item => item == null || item.Equals(null));
    }
}
