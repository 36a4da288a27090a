/*
 * Tracks live enemies inside this trigger and, each frame, hands the nearest one to the parent
 * playerControl as its target. A peaceful character entering the trigger calls the police through
 * MissionManager.
 */
using System.Collections.Generic;
using UnityEngine;


public class Alarm : MonoBehaviour {   
    public playerControl pl;
    public LayerMask characterMask;
    public List<GameObject> targetsCharacters;
    public Transform closestTarget;

    void Start(){
        pl = GetComponentInParent<playerControl>();
    }

    void Update () {
        // Keeps the previous closest target and replaces it only with a strictly nearer enemy. The
        // first null or dead entry found is removed and the loop stops, so on that frame the
        // player's target is null.
        for (int i = 0; i < targetsCharacters.Count; i++)
        {
            if (targetsCharacters[i] == null || targetsCharacters[i].GetComponent<AiController>().died)
            {
                closestTarget = null;
                pl.target = closestTarget;
                targetsCharacters.Remove(targetsCharacters[i]);
                break;
            }
            else if (!targetsCharacters[i].GetComponent<AiController>().died)
            {
                if (closestTarget != null)
                {
                    if (Vector3.Distance(targetsCharacters[i].transform.position, transform.position) <
                        Vector3.Distance(closestTarget.position, transform.position))
                    {
                        closestTarget = targetsCharacters[i].transform;
                    }
                }
                else
                {
                    closestTarget = targetsCharacters[i].transform;
                }
            }
            else
                closestTarget = null;
        }

        pl.target = closestTarget;
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("peaceful"))
        {
            MissionManager.Instance.CallForPolice();
        }

        // Adds each live enemy only once.
        if (col.gameObject.CompareTag("enemy") && !col.GetComponent<AiController>().died && !this.targetsCharacters.Contains(col.gameObject))
        {
            this.targetsCharacters.Add(col.gameObject);         
        }
    }

    private void OnTriggerExit(Collider col)
    {
        if (col.gameObject.CompareTag("enemy") && this.targetsCharacters.Contains(col.gameObject))
        {
            this.targetsCharacters.Remove(col.gameObject);

            // Clears the lock if the departing enemy was the current target, so Update picks a new
            // nearest one.
            if (col.transform == closestTarget)
            {
                closestTarget = null;
            }
        }
    }

    private void OnTriggerStay(Collider col)
    {
        // Adds any live enemy inside the trigger that is not yet listed, covering ones that
        // OnTriggerEnter did not add.
        if(col.gameObject.CompareTag("enemy") && !this.targetsCharacters.Contains(col.gameObject) && !col.GetComponent<AiController>().died && !this.targetsCharacters.Contains(col.gameObject))
        {
            this.targetsCharacters.Add(col.gameObject);
        }
    }
}
