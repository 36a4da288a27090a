/*
 * Drives the Loading, Menu and shop screens with Play clicks, then checks the visible Text labels
 * and the PlayerPrefs keys those screens read and write. Menu starts the menu with a chosen money
 * amount. Level reads a stat's upgrade level from the key made of the stat name plus "Lvl".
 * Several tests save PlayerPrefs values and then reload Menu, and they expect the reloaded scene
 * to pick those values up. Tests that need a running level start it through StartLevel, so they
 * open the shop from inside the Game scene.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Playing;

// The loading screen, the menu and the shop.
public class MenuShopTests
{
    /// <summary>
    /// Money is written after the scene has started. Every caller then clicks btnShop, and the
    /// checks expect the shop to show this amount.
    /// </summary>
    static void Menu(int money)
    {
        Play.Start("Menu", 1);
        PlayerPrefs.SetInt("money", money);
    }

    /// <summary>
    /// Upgrade levels are stored under keys such as healthLvl and speedLvl.
    /// UpgradeButtonHidesPastTheLastPrice also writes speedLvl directly.
    /// </summary>
    static int Level(string stat) => PlayerPrefs.GetInt(stat + "Lvl");

    [Fact]
    public void LoadingScreenFillsTheBarThenLoadsTheMenu()
    {
        Play.Start("Loading", 3);
        Host.Wait(2.5f);
        // After 2.5 seconds the label must be exactly LOADING... followed by a whole percent, for
        // example LOADING...42%. The anchors reject any extra text.
        Assert.Matches(@"^LOADING\.\.\.\d+%$", Text("LoadingText"));
        Assert.True(Play.Run("wait"));
        Assert.True(Find("LoadingBar").GetComponent<Image>().fillAmount > 0);
        // Ten more seconds let loading finish. The active scene must now be Menu, and no errors
        // may have been recorded on the way.
        Host.Wait(10);
        Assert.Equal("Menu", Host.ActiveSceneName);
        Assert.Equal(0, Host.Errors);
    }

    [Fact]
    public void MenuLocksNewLevelsAndOpensTheOneAfterAWin()
    {
        Play.Start("Menu", 1);
        // On a fresh Menu, level 2 is locked: the click is refused and the button's number label
        // is empty.
        Assert.False(Play.Click("btnLevel2"));
        Assert.Equal("", Find("btnLevel2").GetComponent<LevelButton>().TextLevelNumber.text);
        // These saved values take effect only after the Menu reload below. A two-star result on
        // level 1 should unlock level 2, and sound 0 and difficulty 4 are stored so their effects
        // can be checked.
        PlayerPrefs.SetInt("levelStars1", 2);
        PlayerPrefs.SetInt("sound", 0);
        PlayerPrefs.SetInt("difficulty", 4);
        Host.Load("Menu");

        Assert.Equal(6, Object.FindObjectsOfType<LevelButton>().Length);
        // Two saved stars mean the first two of level 1's three star objects are active and the
        // third is not.
        Assert.Equal(new[] { true, true, false }, Find("btnLevel1").GetComponent<LevelButton>().StarsOpened.Select(s => s.activeSelf));
        Assert.Equal("2", Find("btnLevel2").GetComponent<LevelButton>().TextLevelNumber.text);
        Assert.False(Find("btnLevel3").GetComponent<Button>().enabled);
        Assert.False(Find("Main Camera").GetComponent<AudioListener>().enabled);
        // Difficulty 4 was saved, yet 1 is expected after the reload, so the menu must replace
        // that stored value.
        Assert.Equal(1, PlayerPrefs.GetInt("difficulty"));
        // Clicking an unlocked level stores its number in levelCurrent and loads Game.
        Assert.True(Play.Click("btnLevel2"));
        Assert.Equal(2, PlayerPrefs.GetInt("levelCurrent"));
        Assert.Equal("Game", Host.ActiveSceneName);
    }

    [Fact]
    public void StartShowsTheLevelsAndALevelButtonLoadsTheGame()
    {
        Play.Start("Menu", 1);
        Play.Click("btnStart");
        // btnStart removes PopupMainMenu, so the level buttons underneath can be clicked.
        Assert.Null(Find("PopupMainMenu"));
        Assert.True(Play.Click("btnLevel1"));
        Assert.Equal(1, PlayerPrefs.GetInt("levelCurrent"));
        Assert.Equal("Game", Host.ActiveSceneName);
    }

    [Fact]
    public void StartWithOneLevelLoadsTheGameAtOnceAndBtnLevelLoadsThatLevel()
    {
        Play.Start("Menu", 1);
        // With levelMax at 1 there is only one level, so btnStart must load Game directly instead
        // of showing the level list.
        PlayerPrefs.SetInt("levelMax", 1);
        Play.Click("btnStart");
        Assert.Equal("Game", Host.ActiveSceneName);

        Play.Start("Menu", 1);
        // btnLevel is called directly rather than through a button. One Step is given before the
        // stored level and the scene are checked.
        Object.FindObjectOfType<MenuManager>().btnLevel(4);
        Host.Step();
        Assert.Equal(4, PlayerPrefs.GetInt("levelCurrent"));
        Assert.Equal("Game", Host.ActiveSceneName);
    }

    [Fact]
    public void SoundButtonFlipsTheListenerAndTheSprite()
    {
        Play.Start("Menu", 1);
        var listener = Find("Main Camera").GetComponent<AudioListener>();
        var image = Find("btnSound").GetComponent<Image>();
        Assert.True(listener.enabled);
        // One click must both disable the listener and show the SoundOff sprite.
        Play.Click("btnSound");
        Assert.False(listener.enabled);
        Assert.Equal("SoundOff", image.sprite.name);
        // The reload plus one Step checks that the off state was saved and is applied again on
        // load.
        Host.Load("Menu");
        Host.Step();
        Assert.False(Find("Main Camera").GetComponent<AudioListener>().enabled);
        // The objects are looked up again because the earlier references belonged to the scene
        // that was just unloaded.
        Play.Click("btnSound");
        Assert.True(Find("Main Camera").GetComponent<AudioListener>().enabled);
        Assert.Equal("SoundOn", Find("btnSound").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void UpgradesTakeThePriceUntilTheMoneyRunsOutAndReachThePlayer()
    {
        // Worked numbers: 350 buys one health level and one damage level for 200 in total, leaving
        // 150. The next health price is 200, which is more than what is left.
        Menu(350);
        Play.Click("btnShop");
        Play.Click("btnUpgradeHealth");
        Play.Click("btnUpgradeDamage");
        Assert.Equal("150", Text("ShopMoney"));
        Assert.Equal("200", Text("HealthPrice"));
        Assert.True(Find("HealthCell1") != null);
        // This click must be refused: the health level stays 1 and money stays 150.
        Play.Click("btnUpgradeHealth");
        Assert.Equal(1, Level("health"));
        Assert.Equal("150", Text("ShopMoney"));
        // After the shop closes, one health level must give the player a maximum of 120, and one
        // damage level must give damage 15.
        Play.Click("btnCloseShop");
        Assert.Equal(120, playerControl.Instance.healthMaximum);
        Assert.Equal(15, playerControl.Instance.damage);
        Assert.Equal(150, PlayerPrefs.GetInt("money"));
    }

    [Fact]
    public void UpgradeButtonHidesPastTheLastPrice()
    {
        Menu(1000);
        // Speed starts at level 3 with plenty of money, so one purchase reaches level 4. After
        // that the upgrade button and its price label are gone and all four SpeedCell markers
        // exist.
        PlayerPrefs.SetInt("speedLvl", 3);
        Play.Click("btnShop");
        Play.Click("btnUpgradeSpeed");
        Assert.Equal(4, Level("speed"));
        Assert.Null(Find("btnUpgradeSpeed"));
        Assert.Null(Find("SpeedPrice"));
        Assert.Equal(4, Enumerable.Range(1, 4).Count(i => Find("SpeedCell" + i) != null));
    }

    [Fact]
    public void BoughtWeaponIsSelectedAndHeld()
    {
        // Worked numbers: 250 minus the Axe's 100 leaves 150. That is too little for weapon 3, so
        // its buy button stays in place.
        Menu(250);
        Play.Click("btnShop");
        Assert.Equal("Axe", Text("Weapon1Title"));
        Assert.Equal("DAMAGE: +10", Text("Weapon1Description"));
        Assert.Equal("100", Text("Weapon1Price"));
        // Weapon 0's select button refuses the click at the start. After the Axe is bought it
        // appears, so weapon 0 can be chosen again.
        Assert.False(Play.Click("btnSelectWeapon0"));
        Assert.True(Play.Click("btnBuyWeapon1"));
        Play.Click("btnBuyWeapon3");
        Assert.NotNull(Find("btnBuyWeapon3"));
        Assert.Null(Find("btnBuyWeapon1"));
        Assert.NotNull(Find("btnSelectWeapon0"));
        Play.Click("btnCloseShop");
        Assert.Equal(150, PlayerPrefs.GetInt("money"));
        // Buying also selects the weapon: weaponID becomes 1 and Single requires exactly one
        // active weapon object, the Axe.
        Assert.Equal(1, playerControl.Instance.weaponID);
        Assert.Equal("Axe", playerControl.Instance.weapons.Single(w => w.gameObject.activeSelf).name);
        PlayerPrefs.SetInt("money", 300);
        Play.Click("btnShop");
        // The placement count is taken before this purchase, so the check only looks at entries
        // added by buying weapon 3 with 300.
        int shown = GBNHZshow.Instance.Placements.Count;
        Play.Click("btnBuyWeapon3");
        Assert.Contains("missiontrigger1", GBNHZshow.Instance.Placements.Skip(shown));
    }

    [Fact]
    public void BoughtArmourSwitchesThePlayerWhereHeStoodKeepingHealthAndArrow()
    {
        StartLevel("Kill Troll");
        var old = playerControl.Instance;
        Play.Goto("SpawnPoint");
        // Thirty damage from a maximum of 100 leaves 70. The new body must keep 70 while its
        // maximum rises by the armour's 15 to 115.
        old.Hit(30);
        PlayerPrefs.SetInt("money", 200);
        Play.Click("btnShop");
        Assert.Equal("HEALTH: +15", Text("Armor1Description"));
        Play.Click("btnBuyArmor1");
        Play.Click("btnCloseShop");
        // Instance is read again because the armour puts another player object, Korin1, in the old
        // one's place and deactivates the old one.
        var now = playerControl.Instance;
        Assert.Equal("Korin1", now.name);
        Assert.False(old.gameObject.activeSelf);
        Assert.Equal(old.transform.position, now.transform.position);
        Assert.Equal(70, now.healthCurrent);
        Assert.Equal(115, now.healthMaximum);
        // The new player's arrow is active and still points at the key.
        Assert.True(now.arrow.activeSelf);
        Assert.Equal("Key(Clone)", now.arrow.GetComponent<Arrow>().target.name);
    }

    [Fact]
    public void ChosenHeroIsThePlayerAfterClosing()
    {
        // Money is 0, yet the hero change and selection below still go through.
        Menu(0);
        Play.Click("btnShop");
        Assert.Equal("Korin", Text("HeroTitle"));
        // There is no select button while the shown hero is the current one. btnChangeHero moves
        // to Bimly, and selecting Bimly hides the button again.
        Assert.Null(Find("btnSelectHero"));
        Play.Click("btnChangeHero");
        Assert.Equal("Bimly", Text("HeroTitle"));
        Play.Click("btnSelectHero");
        Assert.Null(Find("btnSelectHero"));
        Play.Click("btnCloseShop");
        // After the shop closes, the player object is Bimly0 and currPlayerType 0 is saved.
        // Reopening the shop shows Bimly as the current hero.
        Assert.Equal("Bimly0", playerControl.Instance.name);
        Assert.Equal(0, PlayerPrefs.GetInt("currPlayerType"));
        Play.Click("btnShop");
        Assert.Equal("Bimly", Text("HeroTitle"));
        Assert.Null(Find("btnSelectHero"));
    }

    [Fact]
    public void PotionHealsUpToTheMaximumAndIsOffAtFullHealth()
    {
        StartLevel("Kill Troll");
        playerControl.Instance.Hit(40);
        PlayerPrefs.SetInt("money", 250);
        // The price is set on the singleton before the shop opens, so both the label and the
        // charge can be checked against 120.
        ShopManager.Instance.healthPotionPrice = 120;
        Play.Click("btnShop");
        Assert.Equal("120", Text("PotionPrice"));
        Assert.Equal("", Text("PotionDescription"));
        // Worked numbers: 40 damage leaves 60, the potion heals to the maximum of 100, and 250
        // minus 120 leaves 130.
        Assert.True(Play.Click("btnBuyPotion"));
        Assert.Equal(100, playerControl.Instance.healthCurrent);
        Assert.Equal("130", Text("ShopMoney"));
        // At full health a second potion is refused, and the description label explains why.
        Assert.False(Play.Click("btnBuyPotion"));
        Assert.Equal("You have been fully healed", Text("PotionDescription"));
    }

    [Fact]
    public void ShopStopsTimeInALevelAndTheMoneyTextFollows()
    {
        StartLevel("Kill Troll");
        Assert.Equal(1, Time.timeScale);
        PlayerPrefs.SetInt("money", 120);
        Play.Click("btnShop");
        // Opening the shop inside a level sets timeScale to 0, and closing it sets timeScale back
        // to 1.
        Assert.Equal(0, Time.timeScale);
        Play.Click("btnBuyWeapon1");
        Play.Click("btnCloseShop");
        Assert.Equal(1, Time.timeScale);
        // 120 minus the Axe's 100 leaves 20 on the level's Money label. AddMoney(30) must then
        // update the label to 50 on its own.
        Assert.Equal("20", Text("Money"));
        playerControl.Instance.AddMoney(30);
        Assert.Equal("50", Text("Money"));
        Assert.Equal(0, Host.Errors);
    }
}
