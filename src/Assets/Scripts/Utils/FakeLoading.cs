/*
 * Fills ProgressBar over FakeLoadingTime seconds at a randomly changing speed, then loads the
 * "Menu" scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class FakeLoading : MonoBehaviour {

  public Image ProgressBar;
  public Text Progress;
  private float percent, time, speed, speedTimer;

  public float FakeLoadingTime = 3f;

  private void Awake() {
    time = 0f;
  }

  private void Update() {
    // speed starts at 0, so the bar waits until speedTimer passes 1 and a speed between 0.1 and 3
    // is drawn.
    speedTimer += Time.deltaTime * UnityEngine.Random.Range(0.25f, 1.5f);
    if (speedTimer > 1) {
      speed = UnityEngine.Random.Range(0.1f, 3f);
      speedTimer = 0;
    }
    time += Time.deltaTime * speed;
    percent = time / FakeLoadingTime;
    ProgressBar.fillAmount = percent;
    Progress.text = "LOADING..." + ((int)(100 * percent)).ToString() + "%";
    if (time > FakeLoadingTime) {
      Application.LoadLevel("Menu");
    }
  }
}
