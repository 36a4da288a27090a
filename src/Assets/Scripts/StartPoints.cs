/*
 * Only holds a public list of Transforms; it has no logic.
 */
using System.Collections.Generic;
using UnityEngine;

public class StartPoints : MonoBehaviour {
    public List<Transform> startPoints;
}
