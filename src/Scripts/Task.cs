/*
 * Describes one mission objective. The constructor picks its goal count, display name and spawn
 * points from MissionManager, and Activate later spawns enemies, allies and task props in the
 * scene. SetProgress counts matching events and reports them. Construction and activation are
 * separate steps, and Steal relies on the key made in the constructor when it is activated. Once
 * progress reaches the goal, SetProgress asks Mission to move to the next task, and the out value
 * neededGuards is only handed back to the caller.
 */
using System.Collections.Generic;
using UnityEngine;
 
[System.Serializable]
public class Task
{
    private bool completed;
    public TaskType type;
    public int neededProgress = 1;
 
    public int difficulty;
    public string name;
   
    public Transform[] guardSpawn;
    public Transform[] bossSpawn;
    public Transform[] goodiesSpawn;
    public Transform[] alliesSpawn;    
    public GameObject targetObject;
    [SerializeField] private int progress;
 
    private GameObject lastKey;
 
    /// <summary>
    /// neededGuards defaults to 15 and is overwritten per type. Every type except KillPolice first
    /// draws setGuards + 1 spawn points, 15 by default, which are distinct when MissionManager has
    /// more points than that.
    /// </summary>
    public Task(TaskType _type, int _difficulty, out int neededGuards, int setGuards = 14)
    {
        difficulty = _difficulty;
        neededGuards = 15;
        type = _type;
        if (type != TaskType.KillPolice)
        {
            Debug.Log("Error Heare  if(type != TaskType.KillPolice)");
            guardSpawn = MissionManager.Instance.spawnPoints.RandomArray(setGuards + 1);
            alliesSpawn = MissionManager.Instance.allyPoints;
        }
        switch (type)
        {
            case TaskType.Steal:
                neededProgress = 1;
                // Random.Range with int arguments excludes the upper bound, and equal bounds
                // return the lower one, so with a goal of 1 this is always 1.
                neededGuards = Random.Range(1, neededProgress);
                Debug.Log("Error Heare    case TaskType.Steal:");
                GameObject[] gms = MissionManager.Instance.surviveTargetObjs.RandomArray(neededProgress);
 
                // The chosen target's doors are set to need a key and have their animators turned
                // off. One key is spawned at a random key place of that target, and both the arrow
                // and lastKey point to it.
                MyDoors[] mds = gms[0].GetComponent<ThievePosition>().door;
                for (int i = 0; i < mds.Length; i++)
                {
                    mds[i].keyNeeded = true;
                    mds[i].anim.enabled = false;
                }
                Transform keyPoint = gms[0].GetComponent<ThievePosition>().keysPlaces[Random.Range(0, gms[0].GetComponent<ThievePosition>().keysPlaces.Length)];
                GameObject key = GameObject.Instantiate(GamePrefabs.Instance.key, keyPoint.position, Quaternion.identity);
                lastKey = key;
                playerControl.Instance.arrow.GetComponent<Arrow>().target = key.transform;
               
                alliesSpawn = MissionManager.Instance.allyPoints;
                goodiesSpawn = new Transform[gms.Length];
                for (int i = 0; i < goodiesSpawn.Length; i++)
                {
                    goodiesSpawn[i] = gms[i].transform;                    
                }
                // Only the first target gets a goodies prefab; with a goal of 1 there is only one
                // target.
                GameObject.Instantiate(GamePrefabs.Instance.goodies[0], goodiesSpawn[0].position, Quaternion.identity);
                name = "Find relic";
                break;
            case TaskType.Liberate:
                name = "Save prisoners";
                neededProgress = 3;
                // Liberate and Boss redraw 35 guard points, and Liberate later places its 3
                // prisoners at random ones of these.
                guardSpawn =  MissionManager.Instance.spawnPoints.RandomArray(35);
                alliesSpawn = MissionManager.Instance.allyPoints;                
                break;
            case TaskType.Boss:                
                name = "Kill Troll";
                neededProgress = 1;
                Debug.Log("Error Heare    case TaskType.Boss:");
                guardSpawn = MissionManager.Instance.spawnPoints.RandomArray(35);
                bossSpawn = MissionManager.Instance.bossPoints.RandomArray(1);
                alliesSpawn = MissionManager.Instance.allyPoints;
                break;
            case TaskType.Break:
                // Break, KnockoutCustomer and Rob draw a goal from 1 to difficulty - 1; for
                // example, difficulty 4 gives 1, 2 or 3, and the name then reads like Break 3
                // things.
                neededProgress = Random.Range(1, difficulty);
                neededGuards = Random.Range(1, neededProgress);
                name = "Break " + neededProgress + " things";
                break;
            case TaskType.KillPolice:
                neededProgress = 15;
                neededGuards = 1;
                Debug.Log("Error Heare    case TaskType.KillPolice:");
                // KillPolice draws 15 + 20 = 35 points and has a goal of 15.
                guardSpawn = MissionManager.Instance.spawnPoints.RandomArray(neededProgress + 20);
                alliesSpawn = MissionManager.Instance.allyPoints;
                name = "Kill everyone!";
                break;
            case TaskType.KnockoutCustomer:
                neededProgress = Random.Range(1, difficulty);
                neededGuards = Random.Range(1, neededProgress);
                name = "Knockout " + neededProgress + " customers";
                break;
            case TaskType.Leave:
                neededProgress = 1;
                name = "Get back to exit";
                break;
            case TaskType.Rob:
                neededProgress = Random.Range(1, difficulty);
                neededGuards = Random.Range(1, neededProgress);
                name = "Rob " + neededProgress + " cashiers";
                break;
        }
    }
     
    public bool Completed
    {
        get { return completed; }
    }
 
    /// <summary>
    /// Count is added only when the event type matches. The progress text is reported on every
    /// call, and each call at or above the goal calls NextTask.
    /// </summary>
    public void SetProgress(TaskType progressType, int count)
    {
        if (type == progressType)
        {
            progress += count;
        }
 
        MissionManager.Instance.SetProgress(name, progress.ToString() + "/" + neededProgress.ToString());
 
        if (progress >= neededProgress) Mission.Instance.NextTask();
    }
 
    /// <summary>
    /// Goals below 1 are raised to 1, so the closing SetProgress call with progress 0 does not
    /// finish the task at once. Spawning happens before the type-specific setup. The final call
    /// adds 0 only for Steal but always publishes the starting progress text.
    /// </summary>
    public Task Activate()
    {
        if (neededProgress < 1)
        {
            neededProgress = 1;
        }
 
        SpawnObjects();
 
        switch (type)
        {
            case TaskType.Leave:
                // Leave uses a preset targetObject when one is assigned, otherwise a random leave
                // point; the chosen object is switched on and given to the arrow.
                if (targetObject == null) targetObject = MissionManager.Instance.leavePoints[Random.Range(0, MissionManager.Instance.leavePoints.Length)];
                targetObject.SetActive(true);
                playerControl.Instance.arrow.SetActive(true);
                playerControl.Instance.arrow.GetComponent<Arrow>().target = targetObject.transform;
                break;
            case TaskType.Boss:
                // Locks the chosen boss room's doors as Steal does, spawns its key and a random
                // boss prefab at the room, and aims the arrow at the key.
                GameObject bossSpaw = bossSpawn[Random.Range(0, bossSpawn.Length)].gameObject;
                MyDoors[] mds = bossSpaw.GetComponent<BossSpawn>().doors;
                foreach (MyDoors _mds in mds){
                    _mds.keyNeeded = true;
                    _mds.anim.enabled = false;
                }
                
                Transform keyPoint = bossSpaw.GetComponent<BossSpawn>().keysPlaces[Random.Range(0, bossSpaw.GetComponent<BossSpawn>().keysPlaces.Length)];
                GameObject key = GameObject.Instantiate(GamePrefabs.Instance.key, keyPoint.position, Quaternion.identity);
 
                GameObject.Instantiate(GamePrefabs.Instance.bosses[Random.Range(0, GamePrefabs.Instance.bosses.Length)], bossSpaw.transform.position, Quaternion.identity);
 
                playerControl.Instance.arrow.SetActive(true);
                playerControl.Instance.arrow.GetComponent<Arrow>().target = key.transform;
                
                break;
            case TaskType.Rob:
                // Every standing AiController counts as a cashier; one is picked at random and its
                // RadarPoint child gets a MapNavigator.
                AiController[] bots = GameObject.FindObjectsOfType<AiController>();
                List<AiController> cashiers = new List<AiController>();
                foreach (AiController bot in bots)
                {
                    if (bot.isStanding) cashiers.Add(bot);
                }
                Transform cashier = cashiers.RandomItem().transform;
                cashier.Find("RadarPoint").gameObject.AddComponent<MapNavigator>();
                break;
            case TaskType.Steal:
                Mission.Instance.stealObj = new List<GameObject>(GameObject.FindGameObjectsWithTag("targetPos"));
                playerControl.Instance.arrow.GetComponent<Arrow>().target = lastKey.transform;
                break;
            case TaskType.Liberate:
                for (int i = 0; i < neededProgress; i++)
                {
                    GameObject.Instantiate(GamePrefabs.Instance.prisoner, guardSpawn[Random.Range(0, guardSpawn.Length)].position, Quaternion.identity);
                }
                break;
        }
 
        SetProgress(TaskType.Steal, 0);
        return this;
    }
 
 
    /// <summary>
    /// Spawns the additional objects based on the task requirements.
    /// </summary>
    private void SpawnObjects()
    {
        // guardSpawn needs at least 15 entries: indices 0 to 9 get random bullies and 10 to 14 get
        // random teachers, all set to aggressive.
        if (guardSpawn != null)
        {
            for (int i = 0; i < 10; i++)
            {
                GameObject bullyGameObj = GameObject.Instantiate(GamePrefabs.Instance.bullys[Random.Range(0, GamePrefabs.Instance.bullys.Length)], guardSpawn[i].position, Quaternion.identity);
                AiController bullyController = bullyGameObj.GetComponent<AiController>();
                bullyController.isAgressive = true;
            }
            for (int i = 10; i < 15; i++)
            {
                GameObject teachersGameObj = GameObject.Instantiate(GamePrefabs.Instance.teachers[Random.Range(0, GamePrefabs.Instance.teachers.Length)], guardSpawn[i].position, Quaternion.identity);
                AiController teachersController = teachersGameObj.GetComponent<AiController>();
                teachersController.isAgressive = true;
            }
            
            if (type == TaskType.Leave) return;
            // Leave tasks get no allies. Other tasks get 1 to 4, one per point in order, and fewer
            // when alliesSpawn is shorter.
            int alliesCount = Random.Range(1, 5);
            for (int i = 0; i < alliesCount; i++)
            {
                if (alliesSpawn.Length <= i) break;
                GameObject.Instantiate(GamePrefabs.Instance.allies[Random.Range(0, GamePrefabs.Instance.allies.Length)], alliesSpawn[i].position, Quaternion.identity);
            }
        }
    }
}
