using UnityEngine;

public class thievPorition : MonoBehaviour {
	public MyDoors[] door;
	public Transform [] keysPlaces;
}
