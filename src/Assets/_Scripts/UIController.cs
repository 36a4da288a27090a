/*
 * Switches the HUD between the game screen and a health-pack screen. It is reached through a
 * static Instance that searches the scene on first use and stays null if no UIController exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
    private static UIController instance;

    public GameObject gameScreen;
    public GameObject healthPackScreen;
    public StatBar healthPackScreenBar;
    public GameObject health;
    public GameObject energy;

    public static UIController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = GameObject.FindObjectOfType<UIController>();
            }

            return instance;
        }
    }

    /// <summary>
    /// on shows the pack screen and hides the game screen; isHealth shows the health object instead
    /// of the energy one.
    /// </summary>
    public void HealthPackScreen(bool on, bool isHealth)
    {
        gameScreen.SetActive(!on);
        healthPackScreen.SetActive(on);
        this.health.SetActive(isHealth);
        this.energy.SetActive(!isHealth);
    }
    public void HealthPackBar(float fillAmount) { healthPackScreenBar.fillAmount = fillAmount; }
}
