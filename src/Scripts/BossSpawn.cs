/*
 * Only holds inspector-assigned door and key-place references; it has no behaviour of its own.
 */
using UnityEngine;

public class BossSpawn : MonoBehaviour {
	public MyDoors[] doors;
	public Transform [] keysPlaces;
}
