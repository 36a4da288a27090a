/*
 * Scene singleton holding the mission's ordered tasks. Static Progress forwards events to the
 * current task. StartMission optionally generates tasks, spawns a random bully at each guard spawn
 * point and activates the first task. NextTask advances through the tasks until it calls
 * GameManager.Win after the last.
 */
using UnityEngine;
using System.Collections.Generic;

public class Mission : MonoBehaviour
{
    private static Mission instance;
    [HideInInspector]
    public TaskType taskMask;
    public bool generate = false;

    public Task[] tasks;
    public int currentTask;
    public Doors[] doorsToLock;
    public GameObject[] obstaclesPoints;
    public Transform[] spawnGuards;
    private GamePrefabs gamePrefabs;
    public List<GameObject> stealObj;


    public static Mission Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<Mission>();
            }
            return instance;
        }
    }

    public static void Progress(TaskType progressType, int count = 1)
    {
        // Every progress event, even one the current task ignores, may spawn a health potion.
        MissionManager.Instance.CreateRandPotion();

        // Once past the last task, events are dropped.
        if (Instance.currentTask < Instance.tasks.Length)
        {
            Instance.tasks[Instance.currentTask].SetProgress(progressType, count);
        }
    }

    public void StartMission()
    {
        gamePrefabs = GamePrefabs.Instance;


        if (generate)
        {
            Generate();
        }

        foreach (var sp in spawnGuards)
        {
            Instantiate(gamePrefabs.bullys[UnityEngine.Random.Range(0, gamePrefabs.bullys.Length)], sp.position, Quaternion.identity);
        }


        currentTask = 0;
        // tasks must hold at least one entry here.
        tasks[currentTask].Activate();

    }


    void Update()
    {
        if (currentTask < tasks.Length)
            if (tasks[currentTask].type == TaskType.Rob)
            {
                if (stealObj.Count > 0)
                {
                    // Only the head is checked, so several destroyed entries are removed one per
                    // frame.
                    if (stealObj[0] == null)
                    {
                        stealObj.RemoveAt(0);
                    }
                }
            }

    }

    /// <summary>
    /// Builds two tasks from the saved difficulty (default 1): one random task, then Leave. The
    /// random type may not be KnockoutCustomer, Rob, Break, Leave, None or the previous type, and
    /// falls back to Liberate after 1000 draws.
    /// </summary>
    void Generate()
    {

        int playerStatus = PlayerPrefs.GetInt("difficulty", 1);

        int length = 2;
        tasks = new Task[length];


        TaskType oldType = TaskType.None;
        TaskType taskType = TaskType.None;
        bool isBoss = false;
        int price = 0;


        for (int i = 0; i < length - 1; i++)
        {
            int breaker = 0;
            do
            {
                taskType = (TaskType)UnityEngine.Random.Range(0, System.Enum.GetValues(typeof(TaskType)).Length);
                breaker++;
                if (breaker > 1000)
                {
                    taskType = TaskType.Liberate;
                    break;
                }
            } while (taskType == TaskType.KnockoutCustomer || taskType == TaskType.Rob || taskType == TaskType.Break || taskType == TaskType.Leave
                || taskType == TaskType.None || oldType == taskType);


            if (taskType == TaskType.Boss)
            {
                isBoss = true;
            }

            // The random task's strength is the truncated square root of difficulty; for example,
            // 5 gives 2. The Leave task gets the full value.
            tasks[i] = new Task(taskType, (int)Mathf.Sqrt(playerStatus), out price);
            oldType = taskType;
        }


        taskType = TaskType.Leave;
        tasks[tasks.Length - 1] = new Task(taskType, playerStatus, out price);
        // Each generated mission raises the saved difficulty by one.
        PlayerPrefs.SetInt("difficulty", playerStatus + 1);
    }

    public void NextTask()
    {
        currentTask++;
        if (currentTask >= tasks.Length)
        {
            GameManager.Instance.Win();
        }
        else
            tasks[currentTask].Activate();

    }
}
