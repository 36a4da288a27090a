using UnityEngine;

public class RelicPointer : MonoBehaviour {
    // Use this for initialization
    void Start() {}

    // Update is called once per frame
    void Update() {}
}
