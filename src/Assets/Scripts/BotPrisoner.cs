/*
 * Prisoner that marks its radar point green and, when RunAway is called after Start, walks to a
 * random runawayPoint and is destroyed 10 seconds later.
 */
using UnityEngine;
using UnityEngine.AI;

public class BotPrisoner : MonoBehaviour
{
    
    private Animator animator;
    private NavMeshAgent agent;
    [SerializeField]
    private GameObject radarPoint;

    private bool run;

    void Start()
    {
        animator = GetComponent<Animator>();
        agent = GetComponent<NavMeshAgent>();
        radarPoint.GetComponent<MeshRenderer>().material.color = Color.green;
    }

    public void RunAway()
    {
        var points = GameObject.FindGameObjectsWithTag("runawayPoint");
        agent.SetDestination(points[Random.Range(0, points.Length)].transform.position);
        animator.SetFloat("walk",1);
        Debug.Log("!!!!!");
        // Kill is found by name, so renaming that method silently breaks this delayed call.
        Invoke("Kill", 10);
    }

    private void Update()
    {
        if (run)
        {
            animator.SetFloat("walk", 1);
        }
    }

    private void Kill()
    {
        Destroy(gameObject);
    }
}
