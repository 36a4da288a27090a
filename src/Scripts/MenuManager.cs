/*
 * Main menu that, on Awake, prepares PlayerPrefs progress, builds one button per level and applies
 * the saved sound setting; the buttons then start the Game scene through PlayerPrefs levelCurrent.
 * Each levelStars key holds -1 for a locked level, 0 for an opened one and a positive star count
 * for a completed one. LoadLevelButtons relies on PlayerPrefsLoad having filled LevelButtons
 * first.
 */
using UnityEngine;
using UnityEngine.UI;
using Galledex.PropertiesLoader;
using EVLATO.Internal;
 
public class MenuManager : MonoBehaviour
{
 
    [Header("Игровые параметры")]
    public int LevelMax = 6;    // Всего уровней в игре
 
    [Header("GUI")]
    public GameObject PopupMainMenu;     // Всплывающее окно - Главное меню
    public GameObject PopupLevels;       // Всплывающее окно - Выбор уровня
    public GameObject PopupOptions;      // Всплывающее окно - Опции
    public GameObject TextLoading;       // Надпись Загрузка
    public GameObject TextLoadingLevel;  // Надпись Загрузка уровня...
 
    [Header("Кнопка Звук Вкл/Выкл")]
    public Image ImageSoundButton;      // Иконка отображения кнопки
    public Sprite SoundEnabled;
    public Sprite SoundDisabled;
 
    [Header("Кнопки выбора уровня")]
    public GameObject PanelLevels;       // Панель с кнопками
    public GameObject LevelButton;       // Префаб кнопки
    public LevelButton[] LevelButtons;
 
    [Header("Главная камера")]
    public Camera CameraMain;
    public AudioListener CameraAudioListener;
    public Animator anim;
    float ftimer = 0;
    public void OpenGameURL(string sURL)
    {
        Application.OpenURL(sURL);
    }
 
    public void btnQuit()
    {
        Application.Quit();

    }
 
    // Кнопка Старт
    public void btnStart()
    {
        Time.timeScale = 1.0f;
 
        // With a single level no level buttons are built, so play starts at level 1 directly;
        // otherwise the main menu popup is hidden.
        if (PlayerPrefs.GetInt("levelMax") == 1)
        {
            PlayerPrefs.SetInt("levelCurrent", 1);
            TextLoading.SetActive(true);
            Application.LoadLevel("Game");
        }
        else
        {
            PopupMainMenu.SetActive(false);
        }
    }
 
   
    // Кнопки выбора уровня
    public void btnLevel(int n)
    {
        Debug.Log("<color=yellow><b>" + "Уровень " + n.ToString() + " загружен" + "</b></color>");
        Time.timeScale = 1.0f;
        PlayerPrefs.SetInt("levelCurrent", n);
        TextLoadingLevel.SetActive(true);
        Application.LoadLevel("Game");
    }
 
    // Загрузка данных из файла PlayerPrefs
    public void PlayerPrefsLoad()
    {
        // Difficulty is reset on every menu load, and levelMax always follows the inspector value
        // rather than the saved one.
        PlayerPrefs.SetInt("difficulty", 1);
        PlayerPrefs.SetInt("levelMax", LevelMax);
 
 
        if (!PlayerPrefs.HasKey("sound")) PlayerPrefs.SetInt("sound", 1);
 
 
        if (!PlayerPrefs.HasKey("scores")) PlayerPrefs.SetInt("scores", 0);
 
        // Текущий уровень
        if (!PlayerPrefs.HasKey("levelCurrent")) PlayerPrefs.SetInt("levelCurrent", 0);
 
        // Открытие первого уровня (нулевой, без кнопки)
        if (!PlayerPrefs.HasKey("levelStars1")) PlayerPrefs.SetInt("levelStars1", 0);        
 
        // Загрузка и открытие остальных уровней
        for (int i = 1; i <= LevelMax; i++)
        {
            // Missing keys start locked. An existing key with stars unlocks the next level if that
            // one is still -1; for example, levelStars1 = 2 and levelStars2 = -1 sets levelStars2
            // to 0, and levelStars2 = 0 then unlocks nothing further.
            if (!PlayerPrefs.HasKey("levelStars" + i.ToString()))
                PlayerPrefs.SetInt("levelStars" + i.ToString(), -1);
            else
            {
                // Если количество звёзд больше нуля, значит уровень был пройден
                // и можно попробовать открыть следующий уровень
                if (PlayerPrefs.GetInt("levelStars" + i.ToString()) > 0 && i != PlayerPrefs.GetInt("levelMax"))
                {
                    // Если уровень (i+1) не открыт (количество звёзд - 1), то открыть его
                    if (PlayerPrefs.GetInt("levelStars" + (i + 1).ToString()) == -1)
                        PlayerPrefs.SetInt("levelStars" + (i + 1).ToString(), 0);
                }
            }
        }  
 
        // Создание кнопок уровней
        if (LevelMax != 1)
        {
            // The scene's template button becomes slot 0 for level 1, and clones for levels 2 to
            // LevelMax fill slots 1 onward, so slot i shows level i + 1.
            LevelButtons = new LevelButton[LevelMax];
            LevelButtons[0] = LevelButton.GetComponent<LevelButton>();
            for (int i = 2; i <= LevelMax; i++)
            {
                GameObject newLevelButton = Instantiate(LevelButton);
                // Setting the parent this way keeps the world transform, so the local scale is
                // reset to 1 afterwards.
                newLevelButton.transform.parent = PanelLevels.transform;
                newLevelButton.name = "btnLevel" + i.ToString();
                newLevelButton.GetComponent<LevelButton>().LevelNumber = i;
                newLevelButton.GetComponent<LevelButton>().TextLevelNumber.text = i.ToString();
                newLevelButton.transform.localScale = new Vector3(1, 1, 1);
                LevelButtons[i - 1] = newLevelButton.GetComponent<LevelButton>();
            }        
            LoadLevelButtons();
        }
        // Загрузка состояния опции Звук
        CameraAudioListener.enabled = (PlayerPrefs.GetInt("sound") == 1) ? true : false;
    }
    void Awake()
    {
        PlayerPrefsLoad();
    }
    void Update()
    {       
        ftimer += Time.unscaledDeltaTime; 
    }
 
    public void LoadLevelButtons()
    {
        // Update All LevelButtons
        for (int i = 0; i < LevelMax; i++)
        {
            // Requires LevelButtons to hold LevelMax entries, as built in PlayerPrefsLoad.
            LevelButtons[i].SetStars(PlayerPrefs.GetInt("levelStars" + (i + 1).ToString()));
        }
    }
 
 
    // Кнопка Вкл/Выкл Звук
    public void btnSoundOnOff()
    {
        bool statusSound;
        // Toggles the sound key between 0 and 1, swaps the icon, and applies the result to the
        // object named Main Camera, which is found by name on each call.
        if (PlayerPrefs.GetInt("sound") == 0)
        {
            PlayerPrefs.SetInt("sound", 1);
            statusSound = true;
            ImageSoundButton.sprite = SoundEnabled;
        }
        else
        {
            PlayerPrefs.SetInt("sound", 0);
            statusSound = false;
            ImageSoundButton.sprite = SoundDisabled;
        }
        GameObject.Find("Main Camera").GetComponent<AudioListener>().enabled = statusSound;
    }    
}
