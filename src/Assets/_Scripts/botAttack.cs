using UnityEngine;

public class botAttack : MonoBehaviour
{
    public bool isBoss;
    public float Damage;
    public void Attack()
    {
        AiController loc = GetComponent<AiController>();
        if (loc.target != null)
        {
            loc.target.Hit(Damage);
        }
        else if (Vector3.Distance(transform.position, playerControl.Instance.transform.position) < (!isBoss ? 2 : 3))
        {
            playerControl.Instance.Hit(Damage);

        }
    }
}
