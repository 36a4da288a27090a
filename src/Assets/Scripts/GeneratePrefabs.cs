/*
 * On Start, spawns one random entry of prefabs at this position as a child of this object.
 */
using UnityEngine;

public class GeneratePrefabs : MonoBehaviour
{
    public GameObject[] prefabs;
    
    void Start()
    {
        Instantiate(prefabs[Random.Range(0, prefabs.Length)], transform.position, Quaternion.identity, transform);
    }
}
