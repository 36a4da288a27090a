/*
 * Builds the level once on Awake. It instantiates every non-null prefab, one random entry of
 * randomSpawn and, when locationsScene is not empty, one random location prefab, then removes this
 * component so the setup cannot run twice.
 */
using UnityEngine;

public class WorldInit : MonoBehaviour
{
    public GameObject[] prefabs;
    public GameObject[] randomSpawn;
    public GameObject[] locationsPrefabs;
    public Object[] locationsScene;



    void Awake()
    {
        for (int i = 0; i < prefabs.Length; i++)
        {
            if (prefabs[i] != null)
            {
                Instantiate(prefabs[i]);
            }
        }

        if (randomSpawn != null && randomSpawn.Length > 0)
        {
            GameObject randomAsset = randomSpawn[Random.Range(0, randomSpawn.Length)];
            if (randomAsset != null)
            {
                Instantiate(randomAsset);
            }
        }

        if (locationsScene.Length > 0)
        {
            Instantiate(locationsPrefabs[Random.Range(0, locationsPrefabs.Length)]);
        }

        Destroy(this);
    }


    /// <summary>
    /// Linear search that returns true on the first match and false for an empty array.
    /// </summary>
    bool Contains(int[] array, int number)
    {
        for (int i = 0; i < array.Length; i++)
        {
            if (array[i] == number) return true;
        }
        return false;
    }
}
