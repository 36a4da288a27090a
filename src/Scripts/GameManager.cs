/*
 * Runs one play session in the Game scene: pause, win and lose popups, scene changes, background
 * music and sound effects. Progress is kept in PlayerPrefs keys such as money, scores,
 * levelCurrent, levelStars plus a level number, and difficulty. Other scripts reach it through the
 * lazily found Instance. Awake reads saved money and subscribes UpdateMoney to two static events,
 * which OnDestroy removes again. Win and Lose freeze time by setting timeScale to 0, so every
 * button that leaves the screen sets it back to 1 before loading a scene.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Galledex.PropertiesLoader;
using EVLATO.Internal;
 
public class GameManager : MonoBehaviour
{
 
 
 
    // Инстанс для глобального доступа
    private static GameManager instance;
 
    [Header("Игровые параметры")]
    public int ScoresOnCurrentLevel;
 
    [Header("GUI")]
    public GameObject PopupPause;
    public GameObject PopupWin;
    public GameObject PopupLose;
    public GameObject[] StarsEnabled;
    public GameObject[] StarsDisabled;
        
        public Text TextMoney;
        public Text winText;
 
    [Header("-----=Level=-----")]
    public int gameMode = 0;
    public int levelCurrent = 0;
    public int levelMax = 0;
    public GameObject[] levelArray;
    public AudioClip[] musics;
    public AudioSource soundManager;
    public AudioClip[] sounds;
 
    public bool isLose;
    public float timeDeath;
    public bool isWin;
    float ftimer = 0;
 
 
    /// <summary>
    /// Found with FindObjectOfType on first use and cached; it stays null if no GameManager exists
    /// in the scene.
    /// </summary>
    public static GameManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<GameManager>();
            }
            return instance;
        }
    }
    public void OpenGameURL(string sURL)
    {
        Application.OpenURL(sURL);
    }
 
    public void ButtonRestart()
    {
        ResetDifficulty();
        Time.timeScale = 1.0f;
        Application.LoadLevel("Game");
    }
 
    public void ButtonNextLevel()
    {
        Debug.Log("<color=yellow><b>" + "Уровень " + (PlayerPrefs.GetInt("levelCurrent") + 1).ToString() + " загружен" + "</b></color>");
        Time.timeScale = 1.0f;
        // levelCurrent only advances while below levelMax, so on the last level the same level is
        // loaded again.
        if (PlayerPrefs.GetInt("levelCurrent") < PlayerPrefs.GetInt("levelMax"))
            PlayerPrefs.SetInt("levelCurrent", PlayerPrefs.GetInt("levelCurrent") + 1);
        Application.LoadLevel("Game");
    }
    public void SoundPlay(string s)
    {
        GameObject.Find(s).GetComponent<AudioSource>().Play();
    }
 
    public void ButtonMainMenu()
    {
        Time.timeScale = 1.0f;
        Application.LoadLevel("Menu");
    }
 
    public void ButtonPause(bool pauseOn)
    {
        if (pauseOn)
        {
            Time.timeScale = 0.0f;
            PopupPause.SetActive(true);
            GBNHZshow.Instance.Show("pause");
        }
        else
        {
            Time.timeScale = 1.0f;
            PopupPause.SetActive(false);
        }
    }
 
    public void Win()
    {
        isWin = true;
        GBNHZshow.Instance.Show("win");
        playerControl.Instance.gameWindow.SetActive(false);
        Time.timeScale = 0.0f;
        int starsQty = 0;
 
        PlayerPrefs.SetInt("scores", PlayerPrefs.GetInt("scores") + ScoresOnCurrentLevel);
        PopupWin.SetActive(true);
 
 
        // Finishing at full health gives three stars, otherwise two; each win also adds 100 money.
        if (playerControl.Instance.healthCurrent == playerControl.Instance.healthMaximum) starsQty = 3;
        else starsQty = 2;
 
            int money = PlayerPrefs.GetInt("money", 0) + 100;
            PlayerPrefs.SetInt("money", money);
 
            TextMoney.text = money.ToString();
 
            // Both star arrays need at least three entries; for example, two stars shows enabled 0
            // and 1 and disabled 2.
            for (int i = 0; i < starsQty; i++)
        {
            StarsEnabled[i].SetActive(true);
            StarsDisabled[i].SetActive(false);
        }
 
        for (int j = starsQty; j < 3; j++)
        {
            StarsEnabled[j].SetActive(false);
            StarsDisabled[j].SetActive(true);
        }
        // Only a better result is saved, so a replay with fewer stars keeps the earlier best.
        if (PlayerPrefs.GetInt("levelStars" + PlayerPrefs.GetInt("levelCurrent").ToString()) < starsQty)
            PlayerPrefs.SetInt("levelStars" + PlayerPrefs.GetInt("levelCurrent").ToString(), starsQty);
        winText.text = "Challenge " + (PlayerPrefs.GetInt("difficulty") - 1) + " completed!";
    }
 
    public void Lose()
    {
        GBNHZshow.Instance.Show("lose");
        Time.timeScale = 0.0f;
    }
 
    void Awake()
    {
        Time.timeScale = 1f;
        levelCurrent = PlayerPrefs.GetInt("levelCurrent", 0);
        levelCurrent = 1;
        TextMoney.text = PlayerPrefs.GetInt("money", 0).ToString();
        // Static events would keep calling this instance after the scene unloads, which is why
        // OnDestroy removes the same handlers.
        playerControl.OnUpdateMoney += UpdateMoney;
            ShopManager.OnShopClosed += UpdateMoney;
    }
    private void OnDestroy()
    {
            playerControl.OnUpdateMoney -= UpdateMoney;
            ShopManager.OnShopClosed -= UpdateMoney;
    }
    void UpdateMoney()
    {
            TextMoney.text = PlayerPrefs.GetInt("money", 0).ToString();
    }
    void Start()
    {
        GetComponentInChildren<AudioSource>().PlayOneShot(musics[UnityEngine.Random.Range(0,musics.Length)]);
    }
    public void ResetDifficulty()
    {
        PlayerPrefs.SetInt("difficulty", 1);
    }
    void Update()
    {
        // Picks a new random music clip whenever the child audio source falls silent.
        if (GetComponentInChildren<AudioSource>().isPlaying == false)
        {
            GetComponentInChildren<AudioSource>().PlayOneShot(musics[UnityEngine.Random.Range(0, musics.Length)]);
 
        }
 
 
        ftimer += Time.unscaledDeltaTime;
        // The lose popup appears once timeDeath, counted in scaled time, reaches 2 seconds after
        // isLose is set; clearing isLose stops it from repeating.
        if (isLose)
        {
            timeDeath += Time.deltaTime;
            if (timeDeath >= 2)
            {
                PopupLose.SetActive(true);
                isLose = false;
            }
        }
    }
    public void PlaySound(int idSound, float val = 1)
    {
        soundManager.PlayOneShot(sounds[idSound], val);
    }
 
}
