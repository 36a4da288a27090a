/*
 * Level-select button that saves its level number and loads the Game scene, and shows the stored
 * star count through SetStars.
 */
using UnityEngine;
using UnityEngine.UI;
 
public class LevelButton : MonoBehaviour
{
    public int LevelNumber;
    public Text TextLevelNumber;
    public Sprite SpriteButtonOpened;
    public Sprite SpriteButtonLocked;
    public GameObject[] StarsOpened;
    public GameObject[] StarsLocked;
 
    public void LoadLevel()
    {
        Time.timeScale = 1.0f;
        PlayerPrefs.SetInt("levelCurrent", LevelNumber);
        Debug.Log("<color=yellow><b>" + "Уровень " + LevelNumber.ToString() + " загружен" + "</b></color>");
        Application.LoadLevel("Game");
    }
 
    /// <summary>
    /// n is the saved levelStars value. A value of -1 locks the button: it hides all stars,
    /// disables the Button and clears its label. Values 0 to 3 show that many opened stars; for
    /// example, 2 hides locked stars 0 and 1, shows opened 0 and 1 and hides opened 2. Both star
    /// arrays need three entries.
    /// </summary>
    public void SetStars(int n)
    {
        if (n == -1)
        {
            //Кнопка не открыта            
            GetComponent<Image>().sprite = SpriteButtonLocked;
            for (int i = 0; i < 3; i++)
            {
                StarsOpened[i].SetActive(false);
                StarsLocked[i].SetActive(false);                
                GetComponent<Button>().enabled = false;
                TextLevelNumber.text = "";
            }
        }
        else
        {
            //Кнопка открыта
            GetComponent<Image>().sprite = SpriteButtonOpened;
            for (int j = 0; j <= n - 1; j++)
            {
                StarsLocked[j].SetActive(false);
            }
            for (int i = 0; i < n; i++)
            {
                StarsOpened[i].SetActive(true);
            }
            for (int k = n; k < 3; k++)
            {
                StarsOpened[k].SetActive(false);
            }
            TextLevelNumber.text = LevelNumber.ToString();
        }
    }
}
