/*
 * Destroys any object tagged enemy that enters its trigger; Start and Update are empty.
 */
using UnityEngine;

public class BotDestroyer : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}

	void OnTriggerEnter(Collider col)
	{
		if(col.CompareTag("enemy"))
		{
			Destroy(col.gameObject);
		}
	}
}
