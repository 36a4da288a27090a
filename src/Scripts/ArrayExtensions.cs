/*
 * Random selection helpers for arrays built on Unity's Random.Range; RandomArray draws through
 * RandomItem and uses Contains to reject repeats.
 */
using UnityEngine;
 
public static class ArrayExtensions
{
    public static T RandomItem<T>(this T[] array)
    {
        return array[Random.Range(0, array.Length)];
    }
 
    /// <summary>
    /// When count is below the array length the picks are distinct and redrawn until new; for
    /// example, 3 from 5 gives 3 different items, while 5 from 5 may repeat.
    /// </summary>
    public static T[] RandomArray<T>(this T[] array, int count)
    {
        T[] resultArray = new T[count];
        for (int i = 0; i < count; i++)
        {
            if (count < array.Length)
            {
                T setItem = array.RandomItem();
                while (resultArray.Contains(setItem))
                {
                    setItem = array.RandomItem();
                }
                resultArray[i] = setItem;
            }
            else
            {
                resultArray[i] = array.RandomItem();
            }
        }
        return resultArray;
    }
 
    public static bool Contains<T>(this T[] array, T obj)
    {
        for (int i = 0; i < array.Length; i++)
        {
            if (array[i] != null)
            {
                if (array[i].Equals(obj)) return true;
            }
        }
        return false;
    }
}
