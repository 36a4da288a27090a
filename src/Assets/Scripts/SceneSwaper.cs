/*
 * Loads the next scene in build order, wrapping to scene 0 after the last; the index is read once
 * in Awake.
 */
using UnityEngine.SceneManagement;

using UnityEngine;

public class SceneSwaper : MonoBehaviour {
    int curScene;

    void Awake() {
        curScene = SceneManager.GetActiveScene().buildIndex;
    }

    public void NextScene() {
        if (curScene + 1 <= SceneManager.sceneCountInBuildSettings - 1) {
            SceneManager.LoadScene(curScene + 1);
        }
        else {
            SceneManager.LoadScene(0);
        }
    }
}
