/*
 * Replaces this object with a ragdoll copy in the same pose. Load spawns the ragdoll prefab beside
 * this object, copies each bone's transform, deactivates this object and returns the hips bone.
 * ExplosionLoad and PunchLoad call Load and then push the new bodies.
 */
using UnityEngine;

public class RagdollLoader : MonoBehaviour
{
    public GameObject ragdoll;
    public GameObject newModel;

    void Start()
    {
    }

    void Update()
    {
    }

    public Transform Load()
    {
        newModel = Instantiate(ragdoll, transform.position, transform.rotation);
        newModel.transform.parent = transform.parent;

        Transform[] oldBones = GetComponentsInChildren<Transform>();
        Transform[] newBones = newModel.GetComponentsInChildren<Transform>();
        Transform pelvis = null;

        // Bones are matched by index, so the prefab needs its transforms in the same order and at
        // least as many as this object. The last name containing "Hips" or "hips" becomes the
        // pelvis.
        for (int i = 0; i < oldBones.Length; i++)
        {
            newBones[i].position = oldBones[i].position;
            newBones[i].rotation = oldBones[i].rotation;
            newBones[i].localScale = oldBones[i].localScale;
            if (newBones[i].name.Contains("Hips") || newBones[i].name.Contains("hips")) pelvis = newBones[i];
        }

        gameObject.SetActive(false);
        return pelvis;
    }

    public void ExplosionLoad(Vector3 explosionPosition, float explosionForce)
    {
        Load();

        Rigidbody[] rbs = newModel.GetComponentsInChildren<Rigidbody>();
        foreach (Rigidbody rb in rbs)
        {
            rb.AddExplosionForce(explosionForce, explosionPosition, 100f);
        }
    }

    public void PunchLoad(Vector3 explosionPosition, float explosionForce)
    {
        Transform pel = Load();
        if (pel != null)
        {
            Rigidbody rb = pel.GetComponent<Rigidbody>();
            if (rb != null)
            {
                // Only the pelvis moves, straight away from the hit point at the given speed:
                // pelvis at (0,0,2), hit at the origin and force 5 give velocity (0,0,5).
                rb.velocity = (pel.position - explosionPosition).normalized * explosionForce;
            }
        }
    }
}
