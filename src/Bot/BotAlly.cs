/*
 * A recruitable companion that idles until the player enters its trigger, then follows the player
 * and fights enemies that enter its trigger. OnTriggerEnter queues AiController enemies,
 * CheckTargets prunes dead ones and picks the first, and FixedUpdate runs a FOLLOW/ATTACK state
 * machine whose strikes call AiController.Hit. AiController reads isInited and isDead to decide
 * whether this bot is a valid target. On death the ally costs the player saved money.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class BotAlly : MonoBehaviour
{
    [SerializeField]
    private NavMeshAgent agent;
    private Animator animator;
    [SerializeField]
    private float health;
    [SerializeField]
    private float damage;
    [SerializeField]
    private float distToPlayer = 3;
    [SerializeField]
    private GameObject radarPoint;
    [SerializeField]
    private GameObject bloodPref;

    [SerializeField]
    private StatBar healthBar;
    [SerializeField]
    private Transform healthBarTransform;

    private AiController currentTarget;
    [SerializeField]
    private int money = 10;
    [SerializeField]
    private float attackDelay = 1.5f;

    /// <summary>
    /// Enemies seen while recruited. Entries are added without a duplicate check and are removed
    /// only when CheckTargets finds them marked died.
    /// </summary>
    private List<AiController> targets = new List<AiController>();
    
    private BotAllyState state;
    private float currentHealth;
    /// <summary>
    /// Seconds since the last strike, counted throughout the ATTACK state, approach included.
    /// </summary>
    private float attackTime;


    [HideInInspector]
    public bool isInited = false;
    [HideInInspector]
    public bool isDead;

    private WeaponInfo[] weapons;

    private void Awake()
    {
        state = BotAllyState.IDLE;
        animator = GetComponent<Animator>();
        currentHealth = health;
        weapons = GetComponentsInChildren<WeaponInfo>();
        // Shows one random WeaponInfo child and hides the rest; with no weapons the loop does
        // nothing.
        int currentWeapon = Random.Range(0, weapons.Length);
        for(int i = 0; i < weapons.Length; i++)
        {
            weapons[i].gameObject.SetActive(i == currentWeapon);
        }
    }

    private void Start()
    {
        radarPoint.GetComponent<MeshRenderer>().material.color = Color.blue;
    }

    public void Init()
    {
        isInited = true;
        // Recruitment switches on FixedUpdate's logic and makes this bot a valid AiController
        // target.
        state = BotAllyState.FOLLOW;
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag("Player") && !isInited)
        {
            Init();
        }
        if(isInited &&other.CompareTag("enemy"))
        {
            AiController target = other.GetComponent<AiController>();
            if(target != null && !target.died)
            {
                targets.Add(target);
                CheckTargets();
            }
        }
    }

    void CheckTargets()
    {

        if(targets.Count > 0)
        {
            // Drops dead enemies, then attacks the oldest remaining one, or falls back to FOLLOW
            // when none are left.
            targets.RemoveAll((x) => x.died);
            if(targets.Count == 0)
            {
                currentTarget = null;
                state = BotAllyState.FOLLOW;
                return;
            }
            currentTarget = targets[0];
            state = BotAllyState.ATTACK;
        }
        else
        {
            currentTarget = null;
            state = BotAllyState.FOLLOW;
        }
    }

    private void Update()
    {

        if (currentHealth > 0)
            healthBar.fillAmount = currentHealth / health;
        else
            Die();

        healthBarTransform.LookAt(Camera.main.transform);
    }

    public void Attack()
    {
    }

    public void endAttack()
    {

    }

    private void FixedUpdate()
    {
        if (!isInited || isDead)
            return;

        if(state == BotAllyState.FOLLOW)
        {
            Transform player = playerControl.Instance.transform;
            animator.SetBool("isAttack", false);
            Vector3 toPlayer = player.position - transform.position;
            // Beyond distToPlayer it walks to the player. Inside that range it backs off when
            // closer than 1.5 units, aiming at the point mirrored through itself, so a player 1
            // unit ahead sends it 1 unit behind; otherwise it just faces the player.
            if(toPlayer.magnitude > distToPlayer)
            {
                agent.SetDestination(player.position);
            }
            else
            {
                Vector3 awayToPlayer = player.position - transform.position;
                if(awayToPlayer.magnitude < 1.5f)
                {
                    agent.SetDestination(transform.position - awayToPlayer);
                }
                else
                {
                    agent.transform.LookAt(player);
                }
            }
            animator.SetFloat("walk", agent.velocity.magnitude / agent.speed);
        }
        else if (state == BotAllyState.ATTACK)
        {
            attackTime += Time.deltaTime;
            if (currentTarget == null)
            {
                state = BotAllyState.FOLLOW;
                return;
            }
            if (currentTarget.died)
            {
                CheckTargets(); return;
            }
            // Same stop range as the enemies use: 3 units for a boss, 2 otherwise.
            if (Vector3.Distance(transform.position, currentTarget.transform.position) > (currentTarget.isBoss? 3 : 2))
            {
                agent.SetDestination(currentTarget.transform.position);
                animator.SetFloat("walk", agent.velocity.magnitude / agent.speed);
            }
            else
            {
                // Strikes at most once per attackDelay seconds. Because approach time also counts,
                // the first strike on arrival can be immediate.
                if(attackTime > attackDelay)
                {
                    agent.transform.LookAt(currentTarget.transform);
                    animator.SetInteger("attackId",1);
                    animator.SetTrigger("isAttack");
                    GameManager.Instance.PlaySound(7, 1);
                    currentTarget.Hit(damage);
                    attackTime = 0;
                }
            }
        }
    }

    public void Hit(float damage)
    {
        animator.SetTrigger("isHit");
        Vector3 bloodPos = new Vector3(transform.position.x, transform.position.y + 1.25f, transform.position.z);

        GameObject bloodSplash = Instantiate(playerControl.Instance.blood, bloodPos, Quaternion.identity);
        Destroy(bloodSplash, 5);
        currentHealth -= damage;

        if (currentHealth <= 0)
        {
            Die();
            healthBarTransform.gameObject.SetActive(false);
        }
    }

    private void Die()
    {
        if (!isDead)
        {
            state = BotAllyState.DEAD;
            int current_money = PlayerPrefs.GetInt("money");
            // Deducts the ally's cost from saved money, floored at zero: a balance of 25 with cost
            // 10 leaves 15, and a balance of 4 leaves 0.
            PlayerPrefs.SetInt("money", Mathf.Clamp(current_money - money, 0, current_money - money));
            playerControl.OnUpdateMoney();
            GameManager.Instance.PlaySound(9, 1);
            animator.SetBool("isDeath", true);
            radarPoint.SetActive(false);
            // Disabling the component stops Update and FixedUpdate; the colliders and agent are
            // then removed, and the object is destroyed after 5 s.
            base.enabled = false;
            Destroy(gameObject, 5);
            foreach (Collider col in GetComponentsInChildren<Collider>())
            {
                Destroy(col);
            }
            Destroy(GetComponent<NavMeshAgent>());
            // Set last; AiController drops any target whose isDead is true.
            isDead = true;
        }
    }
}
