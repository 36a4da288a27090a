/*
 * Deals a bot's damage to its AiController's target at any distance when it has one. Otherwise it
 * hits the player only within 2 units, or 3 when isBoss is set.
 */
using UnityEngine;

public class botAttack : MonoBehaviour
{
    public bool isBoss;
    public float Damage;
    public void Attack()
    {
        AiController ai = GetComponent<AiController>();
        if (ai.target != null)
        {
            ai.target.Hit(Damage);
        }
        else if (Vector3.Distance(transform.position, playerControl.Instance.transform.position) < (!isBoss ? 2 : 3))
        {
            playerControl.Instance.Hit(Damage);

        }
    }
}
