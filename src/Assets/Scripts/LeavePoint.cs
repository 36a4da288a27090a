/*
 * When a Player-tagged collider enters, saves player stats and reports Leave progress to the
 * mission.
 */
using UnityEngine;

public class LeavePoint : MonoBehaviour
{
    public GameObject[] doors;
    Rigidbody rb;

    void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("Player"))
        {
            playerControl.Instance.SaveStats();
            Mission.Progress(TaskType.Leave);
        }
    }
}
