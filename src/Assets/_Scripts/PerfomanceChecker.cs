/*
 * Lowers the physics step rate when the game runs slowly, through one shared component that is
 * found or created on demand. Start loads the saved grade from PlayerPrefs, applies it to
 * Time.fixedDeltaTime and starts a coroutine that counts frames over 10-second windows. Each slow
 * window raises the grade, saves it and reapplies it, so later launches start at the lowered
 * setting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PerfomanceChecker : MonoBehaviour
{
    static PerfomanceChecker instance;

    public bool isLowFps = false;
    public bool isVeryLowFps = false;
    
    [SerializeField] private int perfomanceGrade;

    public static PerfomanceChecker Instance
    {
        get
        {
            if (instance == null)
            {
                instance = GameObject.FindObjectOfType<PerfomanceChecker>();

                if (instance == null)
                {
                    GameObject go = new GameObject("PerfomanceChecker");
                    instance = go.AddComponent<PerfomanceChecker>();
                }
            }

            return instance;
        }
    }

    public static int PerfomanceGrade
    {
        get { return Instance.perfomanceGrade; }
    }

    void Start()
    {
        transform.parent = null;
        Application.targetFrameRate = 200;
        perfomanceGrade = PlayerPrefs.GetInt("PerfomanceGrade", 0);  //1 - medium,   0 - high
        UpdatePerfomanceGrade();
        StartCoroutine(CheckPerfomanceGrade());
    }

    IEnumerator CheckPerfomanceGrade()
    {
        yield return new WaitForSeconds(3);
        float frames = Time.frameCount;
        // Starting 10000 frames back makes the first check see a gap far above 290, so the grade
        // cannot change before a full window has been measured.
        float lastFramesCount = (Time.frameCount - 10000);
        while (true)
        {
            frames = Time.frameCount;
            // 290 frames in 10 seconds is 29 fps, so a window of 250 frames raises the grade by
            // one.
            if (frames - lastFramesCount < 290) { 
                Debug.Log ((frames - lastFramesCount) + " frames per 10 seconds");
                perfomanceGrade++;
                PlayerPrefs.SetInt ("PerfomanceGrade", perfomanceGrade);
                UpdatePerfomanceGrade ();
                yield return new WaitForSeconds (3);
            }
            lastFramesCount = Time.frameCount;
            yield return new WaitForSeconds(10);
        }
    }

    void UpdatePerfomanceGrade()
    {
        // Each level up to the grade is applied in order, so grade 0 gives 0.02 s steps and grade
        // 1 or higher ends on 0.03 s.
        for (int i = 0; i <= perfomanceGrade; i++)
        {
            switch (i)
            {
                case 0:
                    Time.fixedDeltaTime = 0.02f;
                    break;
                case 1:
                    Time.fixedDeltaTime = 0.03f;
                    break;
            }
        }
    }
}
