/*
 * Sets up the first location in the Game scene. It activates that location's start point, mission
 * info and leave point, and moves the player to the start point. It then passes the
 * MissionContainer points and ally points to MissionManager.FindAll, which starts the mission.
 */
using UnityEngine;

public class LocationInfo : MonoBehaviour
{
    public GameObject[] startPoints;
    public GameObject[] missionInfo;
    public GameObject[] leavePoints;
    public GameObject[] doors;
    public GameObject center;
    public GameObject[] allyBotPoint;
    int randomLocation;

    void Start()
    {
        if (Application.loadedLevelName == "Game")
        {
            randomLocation = 0;

            startPoints[randomLocation].SetActive(true);
            missionInfo[randomLocation].SetActive(true);
            leavePoints[randomLocation].SetActive(true);
            playerControl.Instance.transform.position = startPoints[randomLocation].transform.position;
            MissionStart();
        }
    }

    private void MissionStart()
    {
        if (Application.loadedLevelName == "Game")
        {
            // The MissionContainer must sit on the chosen missionInfo object.
            MissionContainer mc = missionInfo[randomLocation].GetComponent<MissionContainer>();
            Debug.Log(mc.name);
            MissionManager.Instance.FindAll(mc.spawnPoints, mc.thievePositions, mc.bossPoints, allyBotPoint);
        }
    }
}
