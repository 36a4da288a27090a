/*
 * Draws a segmented bar: setting Fill activates the first Fill children and hides the rest, so
 * Fill 3 shows indices 0–2.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(GridLayoutGroup))]
public class Bar : MonoBehaviour {
	int fill;
	public GameObject[] childsBgs;
	public int total=20;
	public int Fill {
		get{ return fill; }
		set { 
			fill = value;
			for (int i = 0; i < childsBgs.Length; i++) {
				childsBgs [i].SetActive (i < fill);
			}
		}
	}

	void Start () {
		fill = 0;
	}
}
