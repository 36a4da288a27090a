/*
 * Scene component holding prefab arrays for spawning. Instance finds it on first use, caches it,
 * and returns null when none exists in the scene. Mission and MissionManager pick bully prefabs
 * from it.
 */
using UnityEngine;

public class GamePrefabs : MonoBehaviour
{
    private static GamePrefabs instance;

    public GameObject[] obstacles;
    public GameObject[] goodies;
    public GameObject[] bullys;
    public GameObject[] teachers;
    public GameObject[] peaceful;
    public GameObject[] bosses;
    public GameObject key;
    public GameObject[] allies;
    public GameObject prisoner;


    public static GamePrefabs Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<GamePrefabs>();
            }
            return instance;
        }
    }
}
