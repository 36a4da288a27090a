/*
 * Holds the joints, rigidbodies and colliders found under a root object and switches them from
 * frozen to simulated physics. The constructor freezes every body, and TurnOn releases them all
 * and then pushes each with an explosion force, centred on the root when no position is given.
 */
using UnityEngine;

[System.Serializable]
public class RagdollHelper {
    public GameObject rootObject;
    public CharacterJoint[] joints;
    public Rigidbody[] rbs;
    public Collider[] colliders;

    public RagdollHelper(GameObject _rootObject){
        rootObject = _rootObject;
        joints = rootObject.GetComponentsInChildren<CharacterJoint>();
        rbs = rootObject.GetComponentsInChildren<Rigidbody>();
        colliders = rootObject.GetComponentsInChildren<Collider>();
        foreach (Rigidbody rb in rbs) {
            rb.isKinematic = true;
            rb.constraints = RigidbodyConstraints.FreezeAll;
            rb.useGravity = false;
        }
    }

    public void TurnOn(){
        TurnOn(0f);
    }

    public void TurnOn(Vector3 explosionPosition, float explosionForce){
        // Every body is released and brought to rest before any force is added, so no leftover
        // velocity mixes with the push.
        foreach (Rigidbody rb in rbs) {
            rb.constraints = RigidbodyConstraints.None;
            rb.isKinematic = false;
            rb.useGravity = true;
            rb.velocity = Vector3.zero;
        }
        foreach (Rigidbody rb in rbs) {
            rb.AddExplosionForce(explosionForce, explosionPosition, 100f);
        }
    }

    public void TurnOn(float explosionForce){
        TurnOn(rootObject.transform.position, explosionForce);
    }
}
