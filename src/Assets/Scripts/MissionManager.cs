/*
 * Scene singleton that wires a location's points into the mission and serves it at run time.
 * FindAll converts the point objects to transforms, hides every LeavePoint and survive target,
 * starts the Mission and marks the scene loaded. Afterwards it updates the mission text, reveals
 * steal targets, summons aggressive bullies and drops health potions at spawn points.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MissionManager : MonoBehaviour
{
    private static MissionManager instance;
    public Mission mission;
    public Task[] generationTasks;
    public GameObject[] leavePoints;
    public GameObject[] surviveTargetObjs;
    public GameObject[] doors;
    public Transform[] spawnPoints;
    public Transform[] bossPoints;
    public Transform[] allyPoints;

    public int spawnAmountMax;
    public GameObject prisonerPrefab;
    public Text missionName;
    public Text anountKilledText;
    public bool needRun;
    public GameObject arrow;
    private int randTarget;
    public GameObject story;
    public GameObject survive;
    private ShopManager shp;

    public List<AiController> calledPolice;
    public GameObject healthPotion;



    public bool sceneIsLoaded;

    public static MissionManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<MissionManager>();
            }
            return instance;
        }
    }

    public void FindAll(GameObject[] spawnPointsObj, GameObject[] targetPoints, GameObject[] _bossPoints, GameObject[] allyBotPoints)
    {
        // Leave points are found by component across the whole scene, not taken from the
        // location's arrays.
        var points = FindObjectsOfType<LeavePoint>();
        leavePoints = new GameObject[points.Length];
        for (int i = 0; i < leavePoints.Length; i++)
        {
            leavePoints[i] = points[i].gameObject;
        }

        foreach (var p in leavePoints)
        {
            p.SetActive(false);
        }

      

        calledPolice = new List<AiController>();

        Transform[] sp = new Transform[spawnPointsObj.Length];
        for (int i = 0; i < sp.Length; i++)
        {
            sp[i] = spawnPointsObj[i].transform;
        }

        // Targets are kept by reference and stay hidden until ChangeTarget reveals one.
        surviveTargetObjs = targetPoints;

        foreach (var sto in surviveTargetObjs)
        {
            sto.SetActive(false);
        }

        bossPoints = new Transform[_bossPoints.Length];
        for (int i = 0; i < _bossPoints.Length; i++)
        {
            bossPoints[i] = _bossPoints[i].transform;
        }

        allyPoints = new Transform[allyBotPoints.Length];
        for (int i = 0; i < allyPoints.Length; i++)
        {
            allyPoints[i] = allyBotPoints[i].transform;
        }


        // Assigned before the mission starts, because CreateRandPotion, which Mission.Progress
        // calls, picks positions from this array.
        spawnPoints = sp;
        shp = ShopManager.Instance;
        mission.StartMission();
        CreateRandPotion();

        sceneIsLoaded = true;
    }


    // Update is called once per frame
    void Update()
    {

    }

    public void SetProgress(string _missionName, string _progress)
    {
        missionName.text = _missionName;
        anountKilledText.text = _progress;
    }

    public void ChangeTarget()
    {
        playerControl.Instance.arrow.SetActive(true);
        // Targets revealed earlier stay active, so repeated calls can show more than one.
        randTarget = UnityEngine.Random.Range(0, surviveTargetObjs.Length);
        needRun = true;
        missionName.text = "STEAL THE \nTREASURE";
         surviveTargetObjs[randTarget].SetActive(true);
        missionName.alignment = TextAnchor.MiddleCenter;

    }

  

    public void CallForPolice()
    {
        calledPolice.CheckEmptyItems();
        // A new bully is spawned only while the list holds no entries after CheckEmptyItems.
        if (calledPolice.Count < 1)
        {
            GameObject polGO = Instantiate(GamePrefabs.Instance.bullys[Random.Range(0, GamePrefabs.Instance.bullys.Length)], spawnPoints[UnityEngine.Random.Range(0, spawnPoints.Length)].position, Quaternion.identity);
            AiController ai = polGO.GetComponent<AiController>();
            // The spawned bully appears at a random spawn point and is flagged aggressive.
            ai.isAgressive = true;
            calledPolice.Add(ai);
        }
    }

    public void CreateRandPotion()
    {
        // The range excludes 2, so each call spawns zero or one potion with even odds.
        int rand = UnityEngine.Random.Range(0, 2);

        for (int i = 0; i < rand; i++)
        {
            int rand2 = UnityEngine.Random.Range(0, spawnPoints.Length);
            Instantiate(healthPotion, spawnPoints[rand2].position, Quaternion.identity);
        }
    }


}
