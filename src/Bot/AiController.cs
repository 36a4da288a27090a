/*
 * Drives an enemy, peaceful or bully NPC on a NavMesh. At spawn it picks a random model and
 * weapon; afterwards it wanders between tagged waypoints or flees to runaway points, and chases
 * and attacks either a BotAlly target or the player. Each physics step, FixedUpdate chooses the
 * behaviour from the isPeaceful, isAgressive, isBully and isAlly flags, while Update refreshes the
 * health bar and re-enables the capsule collider that Hit switches off. Damage arrives through
 * Hit; at zero health Die strips colliders and the agent, plays a sound and reports mission
 * progress. The waypoint lists are static and shared by all instances.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class AiController : MonoBehaviour
{
    /// <summary>
    /// Tag lookups cached once for all bots; the getters below rebuild them lazily.
    /// </summary>
    private static GameObject[] wayPoints;
    private static GameObject[] runawayPoints;

    public static GameObject[] WayPoints
    {
        get
        {
            // Searches again when the cache is unset, empty, or its first entry has been destroyed
            // (a destroyed Unity object compares equal to null), for example after the scene's
            // objects were replaced.
            if (wayPoints == null)
                wayPoints = GameObject.FindGameObjectsWithTag("botWayPoint");
            else if (wayPoints.Length == 0)
                wayPoints = GameObject.FindGameObjectsWithTag("botWayPoint");
            else if (wayPoints[0] == null)
                wayPoints = GameObject.FindGameObjectsWithTag("botWayPoint");
            return wayPoints;
        }
    }

    public static GameObject[] RunawayPoints
    {
        get
        {
            // Same lazy refresh as WayPoints, triggered by an unset cache or a destroyed first
            // entry.
            if (runawayPoints == null)
                runawayPoints = GameObject.FindGameObjectsWithTag("runawayPoint");
            else if (runawayPoints[0] == null)
                runawayPoints = GameObject.FindGameObjectsWithTag("runawayPoint");
            return runawayPoints;
        }
    }

    public GameObject[] models;
    private bool playerIsAlive = true;
    public float healthCurrent;
    public float healthMaximum;
    public int damage;
    private NavMeshAgent agent;
    private GameObject player;
    public Animator anim;
    public GameObject blood;

    private Vector3 bloodPos;
    private Vector3 randomPos;

    /// <summary>
    /// Seconds since Hit disabled the capsule collider; Update re-enables the collider once this
    /// passes 0.5.
    /// </summary>
    private float t;
    /// <summary>
    /// Shared timer: it counts chase time toward the 10 s give-up on an ally target and also the
    /// wait between attacks.
    /// </summary>
    private float tForAttack;
    private CapsuleCollider caps;
    public GameObject weapon;
    [HideInInspector]
    public BotAlly target;

    /// <summary>
    /// Seconds required between strikes: it starts at 0.8–1, becomes 1.2 after hitting an ally and
    /// 0.8–2 after hitting the player.
    /// </summary>
    private float randomAttack;

    public StatBar healthBar;

    public Transform canvasBot;

    public bool isAlly;
    public bool isAgressive;

    public bool isPeaceful;
    public bool isStanding;
    /// <summary>
    /// Snapshot of isStanding taken in Awake, because Update may later set isStanding when the
    /// agent is off the NavMesh; Start and Die read this copy.
    /// </summary>
    public bool wasStanding = false;

    public bool isBoss;
    /// <summary>
    /// A bully flees while it is in the player's view and turns aggressive when unseen; FixedUpdate
    /// rewrites isPeaceful and isAgressive for it every step.
    /// </summary>
    public bool isBully;
    /// <summary>
    /// Chosen once by RunAway and then reused; while it is null, a peaceful bot counts as
    /// wandering.
    /// </summary>
    public Transform runawayPoint;

    public int reward;
    public GameObject radarPoint;

    [Header("Weapons")]
    public GameObject[] weapons;
    public GameObject bloodPref;
    float bloodTime;
    int rand;
    public Transform healthBarTransform;
    public bool died = false;

    private void Awake()
    {
        if (isStanding)
        {
            wasStanding = true;
        }

        // Picks one random model prefab, parents it at the bot's origin and takes its Animator,
        // replacing any inspector value of anim.
        if (models != null && models.Length > 0)
        {
            var model = Instantiate(models[Random.Range(0, models.Length)]);
            model.transform.parent = transform;
            model.transform.localPosition = Vector3.zero;
            model.transform.localRotation = Quaternion.identity;
            anim = model.GetComponent<Animator>();
        }

        // In scene index 0 the bot's overhead canvas is hidden.
        if (Application.loadedLevel == 0)
            canvasBot.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        // Unsubscribes from the static player-switch event so the event stops calling into this
        // destroyed bot.
        PlayerSwitcher.OnUpdatePlayer -= UpdatePlayer;
        // Only non-standing bots decrement the spawner's count. isStanding is read at destroy
        // time, so a bot that Update marked as standing after it left the NavMesh does not
        // decrement.
        if (!isStanding)
        {
            if (BotSpawner.Instance != null)
                BotSpawner.Instance.CurrentBots -= 1;
        }
    }

    private void UpdatePlayer()
    {
        // Re-reads the active player after PlayerSwitcher reports a switch, so chase and flee
        // distances use the current character.
        player = playerControl.Instance.gameObject;
    }

    private void Start()
    {
        player = playerControl.Instance.gameObject;
        PlayerSwitcher.OnUpdatePlayer += UpdatePlayer;

        randomAttack = Random.Range(.8f, 1f);
        caps = GetComponent<CapsuleCollider>();
        agent = GetComponent<NavMeshAgent>();
        healthCurrent = healthMaximum;
        // Every bot is reparented under the object tagged enemyBox.
        transform.parent = GameObject.FindGameObjectWithTag("enemyBox").transform;

        // Radar colour is yellow for a standing ally or peaceful bot, green for a moving one, and
        // red for any hostile bot.
        if (isAlly || isPeaceful)
        {
            if (wasStanding)
                radarPoint.GetComponent<MeshRenderer>().material.color = new Color(1f, 1f, 0f);
            else
                radarPoint.GetComponent<MeshRenderer>().material.color = new Color(0f, 1f, 0f);
        }
        else
        {
            radarPoint.GetComponent<MeshRenderer>().material.color = new Color(1f, 0f, 0f);
        }

        // Walking peaceful bots are moved to a random waypoint and start the wandering coroutine.
        if (isPeaceful && !isStanding)
        {
            transform.position = WayPoints[Random.Range(0, WayPoints.Length)].transform.position;
            StartCoroutine(RandomWalk());
        }

        if (playerControl.Instance != null)
            blood = playerControl.Instance.blood;

        // Activates one random weapon child; nothing is activated when the array is empty.
        if (weapons.Length != 0)
            weapons[Random.Range(0, weapons.Length)].SetActive(true);
    }

    private void Update()
    {
        // Bar fill is the health fraction, e.g. 30 of 100 gives 0.3. At zero or below, Die is
        // called every frame but does its work only once.
        if (healthCurrent > 0)
            healthBar.fillAmount = healthCurrent / healthMaximum;
        else
            Die();

        // Hit disables the collider; this block counts 0.5 s before turning it back on. For
        // example, at 60 fps the collider returns about 30 frames after a hit.
        if (caps && healthCurrent > 0 && !died)
        {
            if (caps.enabled == false)
            {
                t += Time.deltaTime;
            }
            if (t > 0.5f)
            {
                caps.enabled = true;
                t = 0;
            }
        }
        // Once the agent leaves the NavMesh the bot is treated as standing from then on, which
        // stops the Speed updates in FixedUpdate.
        if (!agent.isOnNavMesh)
            isStanding = true;

        healthBarTransform.LookAt(Camera.main.transform);
    }

    private void FixedUpdate()
    {
        if (!died)
        {
            // A bully checks whether it lies in front of the player.
            if (isBully)
            {
                Vector3 toOther = transform.position - player.transform.position;
                Vector3 leftRay = Quaternion.Euler(0, 45, 0) * player.transform.forward;
                Vector3 rigthRay = Quaternion.Euler(0, -45, 0) * player.transform.forward;

                // toOther must be positive against both copies of the player's forward, one
                // rotated 45° each way. That holds only within 45° either side of the player's
                // facing: straight ahead scores cos 45 > 0 on both, while directly to the side one
                // dot product is negative.
                bool inView = (Vector3.Dot(toOther, leftRay) > 0 && Vector3.Dot(toOther, rigthRay) > 0);

                if (inView)
                {
                    isPeaceful = true;
                    isAgressive = false;
                    RunAway();
                }
                else
                {
                    isPeaceful = false;
                    isAgressive = true;
                }
            }
            else
            {
                if (isPeaceful)
                {
                    // Non-bully peaceful bots try to flee once the player is within 3 units;
                    // RunAway itself still requires the bot to have lost health.
                    if (Vector3.Distance(transform.position, player.transform.position) < 3f)
                    {
                        RunAway();
                    }
                }
            }

            if (!isStanding)
            {
                // Wandering peaceful bots feed 0.4 of the speed ratio, so full agent speed gives
                // 0.4 instead of 1 and the animation plays slower.
                if (isPeaceful && runawayPoint == null)
                    anim.SetFloat("Speed", agent.velocity.magnitude / agent.speed * .4f);
                else
                    anim.SetFloat("Speed", agent.velocity.magnitude / agent.speed);
            }

            // Hostile logic: an ally target takes priority over the player, and a dead target is
            // dropped. Only when there is no target does the bot consider the player.
            if (!isAlly)
            {
                if (isAgressive)
                {
                    if (target != null && !target.isDead)
                    {
                        // Stop range is 3 units for a boss and 2 otherwise.
                        if (Vector3.Distance(transform.position, target.transform.position) > (isBoss? 3 : 2))
                        {
                            agent.SetDestination(target.transform.position);
                            anim.SetFloat("Speed", agent.velocity.magnitude / agent.speed);
                            tForAttack += Time.deltaTime;
                            // After more than 10 s of chasing, the target is abandoned and
                            // tForAttack is left at 1, not 0.
                            if (tForAttack > 10)
                            {
                                target = null;
                                tForAttack = 1;
                            }
                        }
                        else
                        {

                            transform.LookAt(target.transform.position);

                            tForAttack += Time.deltaTime;

                            // Chase time also counts here. A bot that chased for 3 s therefore
                            // strikes on its first step in range, since 3 ≥ randomAttack.
                            if (tForAttack >= randomAttack)
                            {
                                anim.SetTrigger("Attack");
                                if (isBoss) GetComponent<botAttack>().Attack();
                                PlayAttackSound();
                                tForAttack = 0;
                                randomAttack = 1.2f;
                            }
                        }

                    }
                    else if (target != null && target.isDead)
                    {
                        target = null;
                    }
                    else
                    if (!isPeaceful)
                    {
                        if (playerIsAlive)
                        {

                            // The player is engaged only when not immune, still alive, and within
                            // 10 units.
                            if (!playerControl.Instance.isImmunity)
                            {
                                if (playerControl.Instance.healthCurrent > 0)
                                {

                                    if (Vector3.Distance(transform.position, player.transform.position) < 10)
                                    {
                                        if (Vector3.Distance(transform.position, player.transform.position) > (isBoss ? 3 : 2))
                                        {
                                            agent.SetDestination(player.transform.position);

                                            anim.SetFloat("Speed", agent.velocity.magnitude / agent.speed);
                                            // Chasing the player resets the timer, so after
                                            // arriving the first strike waits a full randomAttack.
                                            tForAttack = 0;
                                        }

                                        else
                                        {

                                            Vector3 direction = player.transform.position - transform.position;
                                            // Flattening y keeps the bot upright while it turns
                                            // toward the player.
                                            direction.y = 0f;

                                            Quaternion r = Quaternion.LookRotation(direction);
                                            // Slerp covers deltaTime × 10 of the remaining angle
                                            // per step, so a 0.02 s step turns 20% of the way.
                                            transform.rotation = Quaternion.Slerp(transform.rotation, r, Time.deltaTime * 10f);
                                            tForAttack += Time.deltaTime;

                                            if (tForAttack >= randomAttack)
                                            {
                                                anim.SetTrigger("Attack");
                                                if (isBoss) GetComponent<botAttack>().Attack();
                                                PlayAttackSound();
                                                tForAttack = 0;
                                                randomAttack = Random.Range(.8f, 2f);
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }
        }
    }

    void PlayAttackSound()
    {
        // The sound depends on the instance name. Instantiate appends (Clone) to the prefab name,
        // and any other name plays nothing.
        switch (gameObject.name)
        {
            case "Troll(Clone)":
                GameManager.Instance.PlaySound(1, 1);
                break;
            case "GoblinBlueHeavy(Clone)":
            case "GoblinRedHeavy(Clone)":
            case "GoblinBlue(Clone)":
            case "GoblinGreen(Clone)":
                GameManager.Instance.PlaySound(2, 1);
                break;
        }
    }

    public void Hit(float d)
    {
        // Any hit sets isAgressive. A bot still flagged peaceful acts on that only against an ally
        // target, because the player branch also requires isPeaceful to be false.
        isAgressive = true;
        anim.SetTrigger("Hit");
        bloodPos = new Vector3(transform.position.x, transform.position.y + 1.25f, transform.position.z);

        // The splash uses the player's blood prefab rather than this bot's blood field, and is
        // removed after 5 s.
        GameObject bloodSplash = Instantiate(playerControl.Instance.blood, bloodPos, Quaternion.identity);
        Destroy(bloodSplash, 5);
        healthCurrent -= d;

        // On the killing blow: Die runs, the reward is paid, the player's lock-on is cleared, the
        // death pose is shown and UI and radar are hidden. The component is disabled so Update and
        // FixedUpdate stop, and the object is destroyed after 5 s.
        if (healthCurrent <= 0)
        {
            Die();
            playerControl.Instance.AddMoney(reward);
            playerControl.Instance.target = null;
            anim.SetBool("isDeath", true);
            caps.enabled = false;
            canvasBot.gameObject.SetActive(false);
            radarPoint.SetActive(false);
            base.enabled = false;
            Destroy(gameObject, 5);
        }
        // Runs on every hit, fatal or not, and restarts the 0.5 s timer that Update uses to
        // re-enable the collider.
        caps.enabled = false;
        t = 0;
    }

    private void OnTriggerEnter(Collider coll)
    {
        // Non-ally bots open any enabled door animator they touch. They also take a live,
        // recruited BotAlly as their target, and the latest ally to enter replaces the current
        // one.
        if (!isAlly)
        {
            if (coll.CompareTag("door"))
            {
                if (coll.GetComponent<Animator>().enabled)
                {
                    coll.GetComponent<Animator>().SetBool("isOpen", true);
                }
            }
            if (coll.CompareTag("ally"))
            {
                
                BotAlly ally = coll.GetComponent<BotAlly>();
                if(!ally.isDead && ally.isInited)
                {
                    target = coll.GetComponent<BotAlly>();
                }
            }
        }

        if (isPeaceful)
        {
            if (coll.CompareTag("fightNearby"))
            {
                RunAway();
            }
        }
    }

    private void RunAway()
    {
        // Bullies always flee; other bots flee only once damaged, so a peaceful bot at full health
        // stays put even right beside the player.
        if (isBully || (!isBully && healthCurrent < healthMaximum))
        {
            // The first call picks a random runaway point; later calls keep heading to the same
            // one.
            if (runawayPoint == null)
            {
                runawayPoint = RunawayPoints[Random.Range(0, RunawayPoints.Length)].transform;
                agent.SetDestination(runawayPoint.position);
                anim.SetFloat("Speed", agent.velocity.magnitude / agent.speed);
            }
            else
            {
                agent.SetDestination(runawayPoint.position);
                anim.SetFloat("Speed", agent.velocity.magnitude / agent.speed);
            }
        }
    }

    /// <summary>
    /// Wanders while no runaway point is set. Every 5–10 s there is a 10% chance to head for a
    /// random runaway position and stop wandering; otherwise a new waypoint is picked once within 2
    /// units of the destination.
    /// </summary>
    private IEnumerator RandomWalk()
    {
        while (runawayPoint == null)
        {
            if (agent.isOnNavMesh)
            {
                if (Random.value < .1)
                {
                    // Only the destination changes: runawayPoint stays null, so FixedUpdate keeps
                    // applying the 0.4 speed scaling.
                    agent.SetDestination(RunawayPoints[Random.Range(0, RunawayPoints.Length)].transform.position);
                    yield break;
                }

                if (agent.remainingDistance < 2f)
                    agent.SetDestination(WayPoints[Random.Range(0, WayPoints.Length)].transform.position);

                yield return new WaitForSeconds( 5 + Random.value * 5);
            }
            else
            {
                // Off the NavMesh the coroutine retries every 1–2 s without moving.
                yield return new WaitForSeconds(1f + Random.value);
            }

        }
    }

    void Die()
    {
        if (!died)
        {
            // Removing every child collider and the agent keeps the corpse from being hit or
            // triggering anything while its death animation plays.
            foreach(Collider col in GetComponentsInChildren<Collider>())
            {
                Destroy(col);
            }
            Destroy(GetComponent<NavMeshAgent>());
            died = true;
            switch (gameObject.name)
            {
                case "Troll(Clone)":
                    GameManager.Instance.PlaySound(3, 1);
                    break;
                case "GoblinBlueHeavy(Clone)":
                case "GoblinRedHeavy(Clone)":
                case "GoblinBlue(Clone)":
                case "GoblinGreen(Clone)":
                    GameManager.Instance.PlaySound(4, 1);
                    break;
            }

            // Mission credit: a peaceful non-bully counts as Rob if it was standing, otherwise as
            // KnockoutCustomer. Every other bot, bullies included, counts as KillPolice, or Boss
            // for a boss.
            if (isPeaceful && !isBully)
            {
                if (wasStanding)
                {
                    Mission.Progress(TaskType.Rob, 1);
                }
                else
                {
                    Mission.Progress(TaskType.KnockoutCustomer, 1);
                }
            }
            else
            {
                if (isBoss == false)
                {
                    Mission.Progress(TaskType.KillPolice, 1);
                }
                else
                {
                    Mission.Progress(TaskType.Boss, 1);
                }
            }
        }
    }
}
