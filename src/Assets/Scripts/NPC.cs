/*
 * Serializable pairing of a prefab with the points it belongs at, editable in the inspector.
 */
using UnityEngine;

[System.Serializable]
public class NPC
{
    public GameObject prefab;
    public Transform[] points;
}
