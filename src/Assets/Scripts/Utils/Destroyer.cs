/*
 * Destroys its GameObject after Life seconds, in unscaled time if IsUnscaledTimer is set.
 */
using UnityEngine;

public class Destroyer : MonoBehaviour {
  public bool IsUnscaledTimer;

  public float Life = 1f;
  void Update() {
    if (IsUnscaledTimer)
      Life -= Time.unscaledDeltaTime;
    else Life -= Time.deltaTime;
    if (Life < 0) {
      Destroy(gameObject);
    }
  }
}
