using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Playing;

// Winning, losing, the level's buttons, the player's attack, the bots and the allies.
public class FightTests
{
    static playerControl Player => playerControl.Instance;

    /// <summary>
    /// A star counts as on when its StarOn object is found, so the array holds the three stars in
    /// order.
    /// </summary>
    static bool[] Stars() => Enumerable.Range(1, 3).Select(i => Find("StarOn" + i) != null).ToArray();

    static void WinRelic()
    {
        Play.Goto("Key(Clone)");
        Play.Goto("Relic(Clone)");
        Play.Goto("LeavePoint");
    }

    [Fact]
    public void WinShowsStarsMoneyAndTheChallenge()
    {
        StartLevel("Find relic");
        // Stars are saved under "levelStars" plus the current level, so level 2 writes
        // levelStars2.
        PlayerPrefs.SetInt("levelCurrent", 2);
        WinRelic();
        Assert.NotNull(Find("PopupWin"));
        Assert.Null(Find("GameWindow"));
        Assert.Equal(0, Time.timeScale);
        // A win without damage gives all three stars and stops time.
        Assert.Equal(new[] { true, true, true }, Stars());
        Assert.Equal("100", Text("Money"));
        Assert.Equal(3, PlayerPrefs.GetInt("levelStars2"));
        Assert.Equal("Challenge 1 completed!", Text("WinText"));
        Assert.Equal("win", GBNHZshow.Instance.Placements.Last());
    }

    [Fact]
    public void HurtWinGivesTwoStarsAndKeepsTheBest()
    {
        StartLevel("Find relic");
        PlayerPrefs.SetInt("levelCurrent", 2);
        // The stored three stars must survive a two-star win, because only a better result is
        // saved.
        PlayerPrefs.SetInt("levelStars2", 3);
        Player.Hit(1);
        WinRelic();
        Assert.Equal(new[] { true, true, false }, Stars());
        Assert.Equal(3, PlayerPrefs.GetInt("levelStars2"));
    }

    [Fact]
    public void EnemyHitsKillThePlayerAndTheLosePopupOpensTwoSecondsLater()
    {
        StartLevel("Kill everyone!");
        // With 10 health left a few goblin hits kill the player, and the 600-step cap keeps the
        // loop from running forever.
        Player.Hit(Player.healthMaximum - 10);
        var goblin = Object.FindObjectsOfType<AiController>().First(b => b.name == "GoblinGreen(Clone)");
        Player.transform.position = goblin.transform.position + new Vector3(5, 0, 0);
        for (int i = 0; i < 600 && Player.healthCurrent > 0; i++) Host.Step();
        Assert.Equal(0, Player.healthCurrent);
        // The lose popup waits about two seconds after death: at 1.9 s time still runs, and at 2.1
        // s the popup is up and time is stopped.
        Host.Wait(1.9f);
        Assert.Null(Find("PopupLose"));
        Assert.Equal(1, Time.timeScale);
        Host.Wait(0.2f);
        Assert.NotNull(Find("PopupLose"));
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("lose", GBNHZshow.Instance.Placements.Last());
    }

    [Fact]
    public void LevelButtonsPauseRestartGoOnAndBackToTheMenu()
    {
        StartLevel("Kill Troll");
        Play.Click("btnPause");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("pause", GBNHZshow.Instance.Placements.Last());
        Play.Click("btnClickSound");
        Assert.True(Find("ClickSound").GetComponent<AudioSource>().isPlaying);
        Play.Click("btnMoreGames");
        Assert.Equal("https://example.com/more-games", Host.OpenedUrls.Single());
        Play.Click("btnResume");
        Assert.Equal(1, Time.timeScale);
        Assert.Null(Find("PopupPause"));
        Play.Click("btnPause");
        Play.Click("btnRestart");
        Assert.Equal("Game", Host.ActiveSceneName);
        Assert.Equal(1, PlayerPrefs.GetInt("difficulty"));
        Play.Click("btnCloseShop");
        // With levelMax 6, Next goes from 5 to 6 but stays at 6.
        PlayerPrefs.SetInt("levelCurrent", 5);
        PlayerPrefs.SetInt("levelMax", 6);
        Object.FindObjectOfType<GameManager>().Win();
        Play.Click("btnNextLevel");
        Assert.Equal(6, PlayerPrefs.GetInt("levelCurrent"));
        Object.FindObjectOfType<GameManager>().Win();
        Play.Click("btnNextLevel");
        Assert.Equal(6, PlayerPrefs.GetInt("levelCurrent"));
        // The pause popup must be open so that btnMainMenu can be found; leaving for the menu
        // resets timeScale to 1.
        Object.FindObjectOfType<GameManager>().ButtonPause(true);
        Play.Click("btnMainMenu");
        Assert.Equal("Menu", Host.ActiveSceneName);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void AttackHitsTheClosestTargetAndTheButtonComesBack()
    {
        StartLevel("Kill everyone!");
        var goblin = Object.FindObjectsOfType<AiController>().First(b => b.name == "GoblinBlueHeavy(Clone)");
        Play.Goto(goblin.name);
        Assert.Equal(goblin.transform, Player.target);
        var attack = Find("btnAttack").GetComponent<Button>();
        Play.Click("btnAttack");
        Assert.False(attack.interactable);
        // Click returns false while the button is not interactable.
        Assert.False(Play.Click("btnAttack"));
        Host.Wait(0.4f);
        Assert.True(attack.interactable);
        Assert.Equal(20, goblin.healthCurrent);
    }

    [Fact]
    public void WornOutWeaponBreaksAndTheBestLowerBoughtOneIsTaken()
    {
        StartLevel("Kill everyone!");
        // 500 is enough for weapons 1 and 3; weapon 3, Fury, is held after the shop closes.
        PlayerPrefs.SetInt("money", 500);
        Play.Click("btnShop");
        Play.Click("btnBuyWeapon1");
        Play.Click("btnBuyWeapon3");
        Play.Click("btnCloseShop");
        Assert.Equal("Fury", Player.weapons[Player.weaponID].name);
        // After five fights Fury wears out, is marked unbought, and the best lower weapon still
        // owned, weapon 1, is taken.
        for (int i = 0; i < 5; i++) Fight("Goblin");
        Assert.Equal(1, Player.weaponID);
        Assert.True(Player.weapons[1].gameObject.activeSelf);
        Assert.False(ShopManager.Instance.weaponsBought[3]);
        Assert.Equal("Weapon broken!", Text("AddedMoney"));
    }

    [Fact]
    public void HitBotBleedsGetsRespiteAndIsRemovedAfterDeath()
    {
        StartLevel("Kill everyone!");
        Play.Goto("GoblinRedHeavy(Clone)");
        var goblin = Player.target.GetComponent<AiController>();
        Play.Click("btnAttack");
        // 0.32 s is enough for the blow to land; the collider is off during the respite and back
        // on 0.5 s later.
        Host.Wait(0.32f);
        Assert.NotNull(Find("Blood(Clone)"));
        Assert.False(goblin.GetComponent<CapsuleCollider>().enabled);
        Assert.Equal(2 / 3f, goblin.healthBar.fillAmount, 3);
        Host.Wait(0.5f);
        Assert.True(goblin.GetComponent<CapsuleCollider>().enabled);
        // The listener count is taken before the kill so the test can check that removing the dead
        // bot unsubscribes exactly one handler.
        int listeners = PlayerSwitcher.OnUpdatePlayer.GetInvocationList().Length;
        Fight(goblin.name);
        Assert.False(goblin.radarPoint.activeSelf);
        Assert.True(Object.FindObjectOfType<GameManager>().soundManager.isPlaying);
        Host.Wait(5);
        // Unity's == reports a destroyed object as null, which Assert.Null on the reference would
        // not see.
        Assert.True(goblin == null);
        Assert.Equal(listeners - 1, PlayerSwitcher.OnUpdatePlayer.GetInvocationList().Length);
    }

    [Fact]
    public void AggressiveBotsChaseAndHitThePlayer()
    {
        StartLevel("Kill Troll");
        var troll = Object.FindObjectsOfType<AiController>().Single(b => b.isBoss);
        // The player starts 8 units from the troll; within 3 s it must close to 3 units and deal
        // damage.
        Player.transform.position = troll.transform.position + new Vector3(-8, 0, 0);
        Host.Wait(3);
        Assert.InRange(Vector3.Distance(troll.transform.position, Player.transform.position), 0, 3);
        Assert.True(Player.healthCurrent < Player.healthMaximum);
    }

    [Fact]
    public void FacedBullyRunsHurtPeacefulFleeAndBotsOpenUnlockedDoors()
    {
        StartLevel("Kill Troll");
        Assert.True(Find("StoreDoor").GetComponent<Animator>().GetBool("isOpen"));
        var bully = Object.FindObjectsOfType<AiController>().Single(b => b.isBully);
        // The player stands 6 units away, facing the bully; within 0.5 s the bully turns peaceful
        // and moves more than 1 unit.
        Player.transform.position = bully.transform.position + new Vector3(0, 0, 6);
        Player.transform.rotation = Quaternion.LookRotation(new Vector3(0, 0, -1));
        var from = bully.transform.position;
        Host.Wait(0.5f);
        Assert.True(bully.isPeaceful);
        Assert.NotNull(bully.runawayPoint);
        Assert.True(Vector3.Distance(bully.transform.position, from) > 1);

        Play.Goto("Customer");
        var customer = Player.target.GetComponent<AiController>();
        Assert.True(customer.isPeaceful);
        // Reaching the customer calls exactly one police bot, and it is aggressive.
        Assert.Single(MissionManager.Instance.calledPolice);
        Assert.True(MissionManager.Instance.calledPolice[0].isAgressive);
        Play.Click("btnAttack");
        Host.Wait(1);
        Assert.NotNull(customer.runawayPoint);
    }

    [Fact]
    public void AlliesJoinFollowFightAndCostMoneyWhenTheyDie()
    {
        StartLevel("Kill Troll");
        var ally = Object.FindObjectsOfType<BotAlly>().First();
        Play.Goto("Ally(Clone)");
        Assert.True(ally.isInited);
        Host.Step();
        // One step after joining, the ally heads for a point within 1.5 units of the player.
        Assert.InRange(Vector3.Distance(ally.GetComponent<UnityEngine.AI.NavMeshAgent>().destination, Player.transform.position), 0, 1.5f);
        Play.Goto("GoblinGreen(Clone)");
        var goblin = Player.target.GetComponent<AiController>();
        Host.Wait(10);
        Assert.InRange(Vector3.Distance(ally.transform.position, Player.transform.position), 0, 4);
        Assert.True(goblin.healthCurrent < goblin.healthMaximum);
        Assert.True(ally.GetComponentInChildren<StatBar>().fillAmount < 1);
        // An ally's death costs 10 money: 25 becomes 15.
        PlayerPrefs.SetInt("money", 25);
        ally.Hit(100);
        Assert.True(ally.isDead);
        Assert.Equal(15, PlayerPrefs.GetInt("money"));
    }

    [Fact]
    public void RaiderFightsAnAllyThatComesNearAndPaysWhenItDies()
    {
        StartLevel("Kill Troll");
        var ally = Object.FindObjectsOfType<BotAlly>().First();
        var raider = Object.FindObjectOfType<BotEnemy>();
        Play.Goto("Ally(Clone)");
        Player.gameObject.tag = "player"; // the tag the raider looks for: it keeps the player in reach when its allies are gone
        Play.Goto("Raider");
        Host.Wait(20);
        Assert.True(ally.GetComponentInChildren<StatBar>().fillAmount < 1);
        ally.Hit(100);
        Host.Wait(1);
        // The raider must cope with its ally target dying without logging an error.
        Assert.Equal(0, Host.Errors);
        PlayerPrefs.SetInt("money", 0);
        // Killing the raider pays 10 money: 0 becomes 10.
        raider.Hit(30);
        Assert.Equal(10, PlayerPrefs.GetInt("money"));
    }
}
