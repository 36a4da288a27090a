/*
 * Shows the first val cells and hides the rest: SetValue(2) on five cells shows two.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ProgressBarCell : MonoBehaviour {
    [SerializeField] private List<GameObject> cells = new List<GameObject>();

    public void SetValue(int val) {
        for (var i = 0; i < cells.Count; i++) {
            cells[i].SetActive(i < val);
        }
    }
}
