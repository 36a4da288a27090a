/*
 * Holds one location's spawn, thief and boss point objects for LocationInfo to pass on.
 */
using UnityEngine;

public class MissionContainer : MonoBehaviour
{
    public GameObject[] spawnPoints;
    public GameObject[] thievePositions;
    public GameObject[] bossPoints;
}
