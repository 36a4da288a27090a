/*
 * Object broken by hits: each weapon-tagged trigger removes one health point through Health. At
 * zero, Die reports Break progress to Mission, pushes the pieces away from the player with
 * explosion force and destroys them about 3 seconds later. Doors derives from it and reuses the
 * cached Animator, colliders and Rigidbody.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Breakable : MonoBehaviour
{
    public Collider[] innerObjects;
    [SerializeField]
    private int health = 3;
    private float lastDamage;

    public bool destroyMainObject = true;
    public bool disableMainCollider = true;

    protected Animator anim;
    protected Collider[] colliders;
    protected Rigidbody rb;


    public int Health
    {
        get { return health; }
        set
        {
            // Changes within 0.2 s of the last accepted one are dropped; for example, two hits 0.1
            // s apart on health 3 leave it at 2.
            if ((lastDamage + 0.2f) < Time.time)
            {
                // Die runs before the value is stored. Health then holds zero or less, so the
                // Health > 0 check in OnTriggerEnter stops further hits.
                if (value <= 0)
                {
                    Die();
                }
                health = value;
                lastDamage = Time.time;
            }
        }
    }

    void Awake()
    {
        anim = GetComponent<Animator>();
        colliders = GetComponents<Collider>();
        rb = GetComponent<Rigidbody>();
    }

    void Start()
    {

    }

    void Update()
    {

    }

    void Die()
    {

        Mission.Progress(TaskType.Break);

        if (disableMainCollider)
        {
            foreach (Collider col in colliders)
                col.enabled = false;
        }

        List<Collider> inners;

        // Pieces are the listed innerObjects, plus the main collider if it stays enabled. With
        // none listed, every collider in the hierarchy, this one included, is used.
        if (innerObjects != null && innerObjects.Length > 0)
        {
            inners = new List<Collider>(innerObjects);
            if (!disableMainCollider)
            {
                Collider mainCol = GetComponent<Collider>();
                if (!inners.Contains(mainCol))
                    inners.Add(mainCol);
            }
        }
        else
        {
            inners = new List<Collider>(GetComponentsInChildren<Collider>());
        }

        if (inners.Count > 0)
        {
            foreach (Collider col in inners)
            {
                Rigidbody rigit = col.GetComponent<Rigidbody>();
                if (rigit == null)
                    rigit = col.gameObject.AddComponent<Rigidbody>();
                rigit.AddExplosionForce(150, playerControl.Instance.transform.position, 100);
                // When the main object is kept, only pieces on other transforms are destroyed.
                if (!destroyMainObject && col.transform != transform)
                    Destroy(col.gameObject, 3);
                else if (destroyMainObject)
                    Destroy(col.gameObject, 2.9f);

            }
            if (destroyMainObject)
                Destroy(gameObject, 3);
        }
        else if (destroyMainObject)
        {
            Destroy(gameObject);
        }

        enabled = false;
    }

    void OnTriggerEnter(Collider col)
    {
        if (Health > 0 && col.CompareTag("weapon"))
        {
            Health -= 1;
        }
    }
}
