/*
 * Each LateUpdate, places this object at the active player's position plus a fixed offset, with no
 * smoothing or rotation.
 */
using UnityEngine;

public class FollowIzometr : MonoBehaviour {

    public Transform transformtomove;
    public Vector3 follow;
    Transform otkl;
    public float height;
    public float distance;
    public float widht;

    void Start()
    {
        otkl = transform;
        transformtomove = PlayerSwitcher.instance.activePlayer.transform;
    }

    void LateUpdate()
    {
        follow = PlayerSwitcher.instance.activePlayer.transform.position;
        // For example, height 10, distance 15 and widht -10 put it at (-10, 15, -10) for a player
        // at the origin.
        follow = follow + new Vector3(-height, distance, widht);
        transform.position = follow;
    }
}
