/*
 * Radar marker that rests at its parent, the target. When the target is farther than iconDistance
 * from the player, the marker is placed on that radius toward the target, at the radar edge. It
 * follows the active player through PlayerSwitcher.OnUpdatePlayer and removes that handler in
 * OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MapNavigator : MonoBehaviour {

    public Transform player;
    private Transform target;
    public Transform arrow;
    UnityEngine.AI.NavMeshPath path;

    public float iconDistance = 15;

    public Transform Target
    {
        get { return target; }
        set { target = value; }
    }


    // Use this for initialization
    void Start () {
        target = transform.parent;
        
        player = playerControl.Instance.transform;
        if(Application.loadedLevelName == "Menu")
        {
            gameObject.SetActive(false);
        }
        PlayerSwitcher.OnUpdatePlayer += UpdatePlayer;
    }

    void OnDestroy()
    {
        PlayerSwitcher.OnUpdatePlayer -= UpdatePlayer;
    }

    void UpdatePlayer()
    {
        player = PlayerSwitcher.instance.activePlayer.transform;
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 playerToArrow = (target.position - player.position);
        float distance = playerToArrow.magnitude;
        if (distance > iconDistance)
        {
            // For example, a target 40 units away with iconDistance 15 puts the marker 15 units
            // from the player in that direction.
            transform.position = player.position + playerToArrow.normalized * iconDistance;
        }
        else
        {
            transform.localPosition = Vector3.zero;
        }

        // This is assigned after use, so the radar size applies from the next frame and the
        // inspector value only on the first.
        iconDistance = radar.Instance.radarSize;
    }

    private IEnumerator CalculatePath()
    {
        while (true)
        {
            if (target != null)
                UnityEngine.AI.NavMesh.CalculatePath(player.position, target.position, 8, path);
            yield return new WaitForSeconds(1);
        }
    }
}
