/*
 * Draws a stat bar: non-menu bars ease their width toward fillAmount times originSize.x, and menu
 * bars set the Image's own fillAmount. Setting fillAmount below 0.25 starts a coroutine that
 * blinks the fader until the value rises again; values at or above 0.25 reset the fader to white.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class StatBar : MonoBehaviour {
    public Image bar;
    public Image fader;
    public bool isMenuBar;

    private Coroutine faderCoroutine;
    public Vector2 originSize;

    private float _fillAmount = 1;

    public float fillAmount {
        get { return _fillAmount; }
        set {
            _fillAmount = value;

            CheckState();
        }
    }

    void Awake() {
        // A zero axis means no size was set in the Inspector, so the current size is taken as
        // full.
        if (originSize.x == 0 || originSize.y == 0) {
            originSize = bar.rectTransform.sizeDelta;
        }
    }

    void Update() {
        if (!isMenuBar) {
            var size = bar.rectTransform.sizeDelta;
            // Uses unscaled time, so it keeps easing while the shop sets timeScale to 0; each
            // frame closes 10 times delta of the gap, about a sixth at 60 fps.
            size.x = Mathf.Lerp(size.x, _fillAmount * originSize.x, Time.unscaledDeltaTime * 10);
            bar.rectTransform.sizeDelta = size;
        } else {
            bar.fillAmount = _fillAmount;
        }
    }

    /// <summary>
    /// Sets the width at once; on non-menu bars the next Update eases it back toward fillAmount.
    /// </summary>
    public void FillRaw(float fillValue) {
        if (originSize.x == 0 || originSize.y == 0) {
            originSize = bar.rectTransform.sizeDelta;
        }
        var size = bar.rectTransform.sizeDelta;
        size.x = fillValue * originSize.x;
        bar.rectTransform.sizeDelta = size;
    }

    void CheckState() {
        // Coroutines can only start on an active object, and a running blink is never started
        // twice.
        if (fader != null && gameObject.activeInHierarchy) {
            if (_fillAmount < 0.25f) {
                if (faderCoroutine == null) {
                    faderCoroutine = StartCoroutine(FaderCoroutine(Color.white));
                }
            } else {
                fader.color = Color.white;
            }
        }
    }
    IEnumerator FaderCoroutine(Color fadeColor) {
        var color = fadeColor;
        color.a = 0;
        while (_fillAmount < 0.25f) {
            while (_fillAmount < 0.25f && color.a > 0) {
                color.a -= Time.deltaTime * 8;
                fader.color = color;
                yield return 0;
            }
            while (_fillAmount < 0.25f && color.a < 1) {
                color.a += Time.deltaTime * 8;
                fader.color = color;
                yield return 0;
            }
            color.a = 1;
            fader.color = color;
        }
        color.a = 1;
        fader.color = color;
        faderCoroutine = null;
    }
}
