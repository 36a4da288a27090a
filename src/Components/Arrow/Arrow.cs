/*
 * Points the object at its target every frame and deactivates itself once the target is null.
 */
using UnityEngine;

public class Arrow : MonoBehaviour {

	private Transform trg;

	public Transform target {
		get {
			return trg;
		}
		set {
			trg = value;
		}
	}

	void Awake () {

	}

	void Update () {
		if (target != null)
		{
			transform.LookAt (target);
		} 
		else 
		{
			gameObject.SetActive (false);
		}
	}
}
