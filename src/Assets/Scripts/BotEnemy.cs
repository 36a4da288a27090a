/*
 * Runs an enemy bot: allies entering its trigger become targets, one is chased with the
 * NavMeshAgent and struck on a timer, and once the player has entered, the bot stays in attack
 * state. OnTriggerEnter and CheckTargets set currentTarget, attackPlayer and state. FixedUpdate
 * reads them to move and attack, while Update refreshes the health bar and calls Die at zero
 * health. Hit lowers currentHealth, which Awake sets from health, and Die pays the reward and
 * tears the bot down once.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections.Generic;
using System.Xml.Serialization;
using System;

public class BotEnemy : MonoBehaviour
{
    [SerializeField]
    private NavMeshAgent agent;
    private Animator animator;
    [SerializeField]
    private float attackDist = 1.5f;
    [SerializeField]
    private float health;
    [SerializeField]
    private float damage;
    [SerializeField]
    private int money = 10;
    [SerializeField]
    private float attackDelay = 1.5f;
    [SerializeField]
    private GameObject radarPoint;
    [SerializeField]
    private GameObject bloodPref;
    [SerializeField]
    private StatBar healthBar;
    [SerializeField]
    private Transform healthBarTransform;

    private List<BotAlly> targets = new List<BotAlly>();
    [SerializeField]
    private bool isSeally;
    private BotAlly currentTarget;
    /// <summary>
    /// This class only ever sets it to true, so after the player enters, the bot never drops back
    /// to idle for lack of an ally target.
    /// </summary>
    private bool attackPlayer = false;

    private BotEnemyState state;

    private float currentHealth;

    private float attackTime;

    private bool isDead;


    private void Awake()
    {
        state = BotEnemyState.IDLE;
        animator = GetComponent<Animator>();
        currentHealth = health;
    }
	
	private void Start () {
		radarPoint.GetComponent<MeshRenderer>().material.color = Color.red;
    }
	
	private void OnTriggerEnter(Collider other)
    {

        if (other.CompareTag("door") && other.GetComponent<Animator>().enabled)
        {
            other.GetComponent<Animator>().SetBool("isOpen", true);
        }

        if (!isDead && other.CompareTag("ally"))
        {
            
                BotAlly ai = other.GetComponent<BotAlly>();
                if (ai != null && !ai.isDead)
                {
                    targets.Add(ai);
                CheckTargets();

            }

        }
        else if (other.CompareTag("player"))
        {
            attackPlayer = true;
        }

    }

    /// <summary>
    /// Dead allies are pruned first. With live ones left, about 90% of calls target targets[0]. The
    /// rest leave currentTarget null while still setting ATTACK, which FixedUpdate turns into IDLE
    /// unless attackPlayer is set.
    /// </summary>
    private void CheckTargets()
    {
        if (targets.Count > 0)
        {
            targets.RemoveAll(x => x.isDead);

            if (targets.Count == 0 && !attackPlayer)
            {
                currentTarget = null;
                state = BotEnemyState.IDLE;
                return;
            }
            
            currentTarget = targets.Count > 0 && UnityEngine.Random.value > 0.1f ? targets[0] : null;
            state = BotEnemyState.ATTACK;
        }else if (attackPlayer)
        {
            currentTarget = null;
            state = BotEnemyState.ATTACK;
        }
        else
        {
            currentTarget = null;
            state = BotEnemyState.IDLE;
        }
    }

    void Update()
    {
        if (currentHealth > 0)
        {
            // Fraction of starting health left; for example, 30 of 100 gives 0.3.
            healthBar.fillAmount = currentHealth / health;
        }
        else
        {
            Die();
        }

        healthBarTransform.LookAt(Camera.main.transform);
    }

    private void FixedUpdate()
    {
        if (isDead)
        {
            return;
        }

        if (state == BotEnemyState.ATTACK)
        {
            if (currentTarget == null && !attackPlayer)
            {
                state = BotEnemyState.IDLE;
                return;
            }

            // This also accumulates during the chase, so the first hit can land as soon as the
            // target is within 2 units. With attackDelay 1.5 and a 0.02 s step, later hits come
            // about every 76 steps.
            attackTime += Time.deltaTime;

            if (currentTarget != null && currentTarget.isDead)
            {
                CheckTargets();
            }
            else if (currentTarget != null && Vector3.Distance(transform.position, currentTarget.transform.position) > 2)
            {
                agent.SetDestination(currentTarget.transform.position);
            }
            else
            if (currentTarget != null && attackTime > attackDelay)
            {
                agent.transform.LookAt(currentTarget.transform);
                animator.SetFloat("Speed", agent.velocity.magnitude / agent.speed);
                animator.SetTrigger("Attack");
                GameManager.Instance.PlaySound(2);
                currentTarget.Hit(damage);
                attackTime = 0;
            }
        }
    }

    #region Process

    private void RunAway()
    {
        state = BotEnemyState.RUN;
        Transform point = RunawayPoints[UnityEngine.Random.Range(0, RunawayPoints.Length)].transform;
        agent.SetDestination(point.position);
    }

    static GameObject[] runawayPoints;
    /// <summary>
    /// Lazily caches the objects tagged runawayPoint in a static array shared by every BotEnemy. It
    /// searches again when the cache is null or its first entry has been destroyed, as after a
    /// scene load.
    /// </summary>
    public static GameObject[] RunawayPoints
    {
        get
        {
            if (runawayPoints == null)
                runawayPoints = GameObject.FindGameObjectsWithTag("runawayPoint");
            else if (runawayPoints[0] == null)
                runawayPoints = GameObject.FindGameObjectsWithTag("runawayPoint");

            return runawayPoints;
        }
    }

    #endregion

    #region Health
    public void Hit(float damage)
    {
        animator.SetTrigger("Hit");

        Vector3 newPos = new Vector3(transform.position.x, transform.position.y + 1.25f, transform.position.z);
        // Blood spawns 1.25 units above the pivot from playerControl.Instance.blood and is removed
        // after 5 seconds.
        GameObject bloodObgj = Instantiate(playerControl.Instance.blood, newPos, Quaternion.identity);
        Destroy(bloodObgj, 5);
        currentHealth -= damage;
        if (currentHealth <= 0)
        {
            Die();
        }
    }

    #endregion
    /// <summary>
    /// Runs once, thanks to isDead: adds money to the saved "money" value, plays the death
    /// animation, hides the radar marker, disables this script so Update and FixedUpdate stop, and
    /// removes the object after 5 seconds. Colliders and the agent are destroyed at once, so the
    /// corpse triggers and blocks nothing in the meantime.
    /// </summary>
    private void Die()
    {
        if (!isDead)
        {
            state = BotEnemyState.DEAD;
            
            var pockets = PlayerPrefs.GetInt("money", 0);
            PlayerPrefs.SetInt("money", pockets + money);
            playerControl.OnUpdateMoney.Invoke();
            

            animator.SetBool("isDeath", true);
            radarPoint.SetActive(false);
            enabled = false;
            Destroy(gameObject, 5);
            foreach (Collider col in GetComponentsInChildren<Collider>())
            {
                Destroy(col);
            }

            Destroy(GetComponent<NavMeshAgent>());
            isDead = true;
        }
    }
}
