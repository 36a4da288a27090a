/*
 * Handles the player's melee hits and animation helpers. Attack plays a swing sound, damages the
 * targeted AiController when it is close enough and wears the current weapon. endAttack then
 * re-enables the attack button and clears the attack and throw flags.
 */
using UnityEngine;
using UnityEngine.UI;

public class attackCollider : MonoBehaviour
{
    public playerControl pl;
    BoxCollider attackBox;
    public GameObject potion;
    public Button btnAttack;
    bool visPot = false;

    void Awake()
    {
        pl = GetComponent<playerControl>();
    }

    void Start()
    {
        attackBox = GetComponent<BoxCollider>();
    }

    void Update()
    {
    }

    public void Syns()
    {
        AnimatorStateInfo state = GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
        if (state.IsName("walk"))
        {
            // Restarts "walk" on layer 1 at layer 0's normalized time so both layers stay in step.
            GetComponent<Animator>().Play("walk", 1, GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime);
        }
    }

    public void SetPotion()
    {
        potion.SetActive(!visPot);
        visPot = !visPot;
    }

    public void FootStep()
    {
    }

    public void endAttack()
    {
        btnAttack.interactable = true;
        pl.isAttack = false;
        pl.isThrow = false;
    }

    public void Attack()
    {
        // The int overload excludes the maximum, so the sound index is 7 or 8.
        GameManager.Instance.PlaySound(UnityEngine.Random.Range(7, 9), 1f);
        if (pl.target != null)
        {
            AiController target = pl.target.GetComponent<AiController>();
            // Reach is 2 units for ordinary enemies and 3 for bosses; damage is the weapon's
            // extraDamage plus the player's damage.
            if (Vector3.Distance(transform.position, pl.target.position) < (!target.isBoss ? 2 : 3))
            {
                target.Hit(pl.weapons[pl.weaponID].extraDamage + pl.damage);
                pl.weapons[pl.weaponID].DamageWeapon();
            }
        }
        endAttack();
    }
}
