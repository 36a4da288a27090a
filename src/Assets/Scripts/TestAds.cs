/*
 * Keeps a loading panel up until two load callbacks have both fired, and appends a status line
 * from each to a UI text. OnEnable registers the handlers and OnDisable removes them. Each handler
 * sets its own flag and hides the panel only when the other flag is already set, so the two can
 * arrive in either order. The cloud handler reacts only to the configured book id and lists the
 * rows of its characters sheet.
 */
using EVLATO.Internal;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
 
public class TestAds : MonoBehaviour
{
    /// <summary>
    /// One row of the characters sheet, filled by the generic sheet read in OnLoad.
    /// </summary>
    [Serializable]
    public class CharInfo
    {
        public string name;
        public int age;
        public float health;
    }
 
    [SerializeField]
    private GameObject loadingPanel;
 
    [SerializeField]
    private Text charText;
 
    [SerializeField]
    private string bookId;
      
    /// <summary>
    /// Each flag is set once by its handler, and the panel is hidden when both are true.
    /// </summary>
    private bool adsLoaded;
    private bool balanceLoaded;
 
    private void Start()
    {
        charText.text = "Загрузка данных..\n";
    }
 
    private void OnEnable()
    {
        loadingPanel.SetActive(true);
      
        GBNHZinit.AddOnLoadListener(OnAdsLoad);
        GBNCloud.AddOnLoadListener(OnLoad);
    } 
 
    private void OnDisable()
    {
       GBNHZinit.RemoveOnLoadListener(OnAdsLoad);
       GBNCloud.RemoveOnLoadListener(OnLoad);
    }
 
    private void OnAdsLoad(bool ok)
    {
        charText.text += !ok ? "Не загружены данные по Crosspromo и Youtube\n" : "Загружены данные по Crosspromo и Youtube\n";
        adsLoaded = true;
 
        if (balanceLoaded)
            loadingPanel.SetActive(false);
    }
 
    private void OnLoad(string id, bool succsess)
    {
        //если это книга с балансом
        if (id == bookId)
        {
            //загружаем все с листа characters
            CharInfo[] chars = GBNCloud.ReadSheet<CharInfo>(bookId, "characters");
 
            // On null, only a no-data message is appended, and the success flag decides whether it
            // names the cloud or the file.
            if (chars != null)
            {
                charText.text += !succsess ? "<color=red>Облако недоступно</color>\nЗагружены данные из <b>файла</b>\n" : "Облако доступно\nЗагружены данные из <b>облака</b>\n";
                // Each row becomes one line such as 0 - name (age) health, with health coloured
                // red.
                for (int i = 0; i < chars.Length; i++)
                    charText.text += i.ToString() + " - " + chars[i].name + " (" + chars[i].age + ") <color=red>" + chars[i].health + "</color>\n";
            } else
            {
                charText.text += !succsess ? "<color=red>Облако недоступно</color>\nДанных в файле нет\n" : "Облако доступно\nДанных нет\n";
            }
            
            balanceLoaded = true;
 
            if (adsLoaded)
                loadingPanel.SetActive(false);
        }
    }
 
    public void Restart()
    {
        loadingPanel.SetActive(true);
        SceneManager.LoadScene(0);
    }
 
    public void Reward()
    {
        charText.text = "Reward\n";
    }
}
