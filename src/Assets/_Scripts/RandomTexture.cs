/*
 * Gives the renderer a random material from the list on Awake and skips when the list is null or
 * empty. Random.Range excludes its upper bound, so any index from 0 to Length-1 can come up.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class RandomTexture : MonoBehaviour {

	public Material[] materials;
	public Material appliedMaterial;

	private Renderer renderer;

	void Awake () {
		renderer = GetComponent<Renderer>();
		if ( 
			materials != null && 
			materials.Length > 0 
		) {
			SetMaterial(
				materials[ 
					Random.Range(0, materials.Length)
				]
			);
		}
	}

	void Update () {
	
	}

	public void SetMaterial (Material mat) {
		appliedMaterial = mat;
		renderer.material = mat;
	}
}
