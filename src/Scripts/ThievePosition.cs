using UnityEngine;

public class ThievePosition : MonoBehaviour {
	public MyDoors[] door;
	public Transform [] keysPlaces;
}
