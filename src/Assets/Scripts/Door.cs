/*
 * Breakable door that can be locked. Setting IsLocked to true stops the animator, disables the
 * colliders and freezes a Rigidbody, adding one if missing; setting it to false only stores the
 * flag. OnValidate reapplies the flag once the animator is cached.
 */
using UnityEngine;

public class Doors : Breakable
{
    [SerializeField]
    bool isLocked;
    
    public bool IsLocked
    {
        get { return isLocked; }
        set
        {
            if (value == true)
            {
                anim.enabled = false;
                foreach (Collider col in colliders)
                    col.enabled = false;

                if (rb == null)
                {
                    rb = gameObject.AddComponent<Rigidbody>();
                }
                rb.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
            }
            isLocked = value;
        }
    }

    void OnValidate()
    {
        if (anim != null)
            IsLocked = isLocked;
    }
}
