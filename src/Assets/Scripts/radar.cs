/*
 * Exposes a radarSize value and a lazily cached Instance, which FindObjectOfType looks up again
 * whenever the cached object compares equal to null.
 */
using UnityEngine;

public class radar : MonoBehaviour
{
    private static radar instance;

    public float radarSize = 15;

    public static radar Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<radar>();
            }
            return instance;
        }
    }
}
