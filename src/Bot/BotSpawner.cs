/*
 * Holds a CurrentBots count and a lazily cached Instance, found with FindObjectOfType on first use
 * and found again once the cached object compares equal to null.
 */
using UnityEngine;

public class BotSpawner : MonoBehaviour
{
    private static BotSpawner instance;

    public int CurrentBots;

    public static BotSpawner Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<BotSpawner>();
            }
            return instance;
        }
    }
}
