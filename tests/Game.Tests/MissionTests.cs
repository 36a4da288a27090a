/*
 * Starts Game levels through StartLevel, which tries seeds until the generated mission begins with
 * the named task. The player is then moved with Play.Goto and bots are fought with Fight until the
 * task completes. Progress is read from the MissionProgress and MissionName labels; once a
 * mission's tasks are complete the name changes to Get back to exit, after which the LeavePoint
 * ends the level. The last test passes true as the third Play.Start argument and works through the
 * Break, Knockout and Rob tasks.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Playing;

// The level's mission and its tasks.
public class MissionTests
{
    static playerControl Player => playerControl.Instance;

    [Fact]
    public void LevelStartsAGeneratedMissionWithItsGuardsAndAllies()
    {
        StartLevel("Save prisoners");
        // The player starts at the origin, and no LeavePoint exists until the Leave task, the
        // mission's second task, is reached.
        Assert.Equal(Vector3.zero, Player.transform.position);
        Assert.Empty(Object.FindObjectsOfType<LeavePoint>());
        Assert.Equal("0/3", Text("MissionProgress"));
        Assert.Equal(TaskType.Leave, Mission.Instance.tasks[1].type);
        Assert.Equal(2, PlayerPrefs.GetInt("difficulty"));
        var guards = Object.FindObjectsOfType<AiController>().Where(b => b.isAgressive).Select(b => b.name).ToList();
        // Among the aggressive bots, exactly 10 are green or blue goblins and 5 have Heavy in
        // their names.
        Assert.Equal(10, guards.Count(n => n == "GoblinGreen(Clone)" || n == "GoblinBlue(Clone)"));
        Assert.Equal(5, guards.Count(n => n.Contains("Heavy")));
        // The number of allies varies, so only the range 1 to 4 is checked. Exactly 3 prisoners
        // exist, matching the 0/3 progress.
        Assert.InRange(Count("Ally(Clone)"), 1, 4);
        Assert.Equal(3, Count("Prisoner(Clone)"));
    }

    [Fact]
    public void PotionsComeWithProgressAndHealWhenTaken()
    {
        StartLevel("Kill everyone!");
        // Goblins are fought, up to 15 times, until a HealthPotion drop exists, so there is a
        // potion to pick up.
        for (int i = 0; i < 15 && Count("HealthPotion(Clone)") == 0; i++) Fight("Goblin");
        Player.Hit(50);
        float hurt = Player.healthCurrent;
        Play.Goto("HealthPotion(Clone)");
        Assert.True(hurt < Player.healthMaximum);
        // Walking onto the potion must raise the lowered health back to the maximum.
        Assert.Equal(Player.healthMaximum, Player.healthCurrent);
        Host.Step();
        // One Step later, no potion object remains at the player's position.
        Assert.Null(Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.name == "HealthPotion(Clone)" && t.position == Player.transform.position));
    }

    [Fact]
    public void KillEveryoneCountsEachKillAndPaysItsReward()
    {
        StartLevel("Kill everyone!");
        var bot = Fight("GoblinGreen");
        Assert.True(bot.died);
        Assert.Equal("1/15", Text("MissionProgress"));
        // A single GoblinGreen kill moves progress to 1/15, shows +10 and saves 10 money.
        Assert.Equal("+10", Text("AddedMoney"));
        Assert.Equal(10, PlayerPrefs.GetInt("money"));
        // Up to 40 more fights, stopping as soon as the name changes, clear the remaining kills.
        for (int i = 0; i < 40 && Text("MissionName") == "Kill everyone!"; i++) Fight("Goblin");
        Assert.Equal("Get back to exit", Text("MissionName"));
        Assert.Equal(0, Host.Errors);
    }

    [Fact]
    public void KillTrollNeedsTheKeyForItsDoors()
    {
        StartLevel("Kill Troll");
        Assert.Equal("Key(Clone)", Player.arrow.GetComponent<Arrow>().target.name);
        var door = Find("BossDoor").GetComponent<MyDoors>();
        Play.Goto("BossDoor");
        // Without the key the door only shows the Need a key! message in the AddedMoney label, and
        // its animator stays off.
        Assert.Equal("Need a key!", Text("AddedMoney"));
        Assert.False(door.anim.enabled);
        Play.Goto("Key(Clone)");
        Assert.True(Player.hasKey);
        // Going to StartPoint first makes the next visit a fresh arrival at the door, now with
        // hasKey set.
        Play.Goto("StartPoint");
        Play.Goto("BossDoor");
        Assert.True(door.anim.enabled);
        var troll = Fight("Troll");
        Assert.True(troll.died);
        Assert.Equal("Get back to exit", Text("MissionName"));
    }

    [Fact]
    public void FindRelicLocksTheThievesDoorsAndTakingTheRelicEndsIt()
    {
        StartLevel("Find relic");
        var door = Find("RelicDoor").GetComponent<MyDoors>();
        Assert.True(door.keyNeeded);
        // The key is placed at one of two fixed points, and the relic is always at (-60, 0, 0).
        Assert.Contains(Find("Key(Clone)").transform.position, new[] { new Vector3(-40, 0, -12), new Vector3(-40, 0, 12) });
        Assert.Equal(new Vector3(-60, 0, 0), Find("Relic(Clone)").transform.position);
        Play.Goto("RelicDoor");
        Assert.False(door.anim.enabled);
        Play.Goto("Key(Clone)");
        Play.Goto("RelicDoor");
        Assert.True(door.anim.enabled);
        Play.Goto("Relic(Clone)");
        Assert.Equal("Get back to exit", Text("MissionName"));
        Host.Step();
        // The taken relic is removed one Step after the mission changes.
        Assert.Null(Find("Relic(Clone)"));
    }

    [Fact]
    public void SavePrisonersFreesEachOnceAndTheyRunOff()
    {
        StartLevel("Save prisoners");
        var prisoners = Object.FindObjectsOfType<BotPrisoner>();
        Play.Goto("Prisoner(Clone)");
        Assert.Equal("1/3", Text("MissionProgress"));
        Play.Goto("StartPoint");
        Play.Goto("Prisoner(Clone)");
        // Reaching the same prisoner again does not count twice, so progress stays at 1/3.
        Assert.Equal("1/3", Text("MissionProgress"));
        // Only prisoners whose collider is still enabled are visited; for each one the player is
        // placed on it and one Step is run.
        foreach (var prisoner in prisoners.Where(p => p.GetComponent<Collider>().enabled))
        {
            Player.transform.position = prisoner.transform.position;
            Host.Step();
        }
        Assert.Equal("Get back to exit", Text("MissionName"));
        Host.Wait(10.5f);
        // After 10.5 seconds no prisoner remains in the scene.
        Assert.Equal(0, Count("Prisoner(Clone)"));
    }

    [Fact]
    public void GettingBackToTheExitSavesAndWins()
    {
        StartLevel("Find relic");
        Play.Goto("Key(Clone)");
        Play.Goto("Relic(Clone)");
        var exit = Object.FindObjectOfType<LeavePoint>();
        Assert.Single(Object.FindObjectsOfType<LeavePoint>());
        // Once the relic is taken, the arrow points at the single exit.
        Assert.Equal(exit.transform, Player.arrow.GetComponent<Arrow>().target);
        Player.weaponID = 0;
        // The player holds weapon 0 while 3 is stored, so reaching the exit can be seen to save
        // the held weapon over the stored one.
        PlayerPrefs.SetInt("weaponID", 3);
        Play.Goto("LeavePoint");
        Assert.Equal(0, PlayerPrefs.GetInt("weaponID"));
        Assert.NotNull(Find("PopupWin"));
    }

    [Fact]
    public void HandSetTasksBreakKnockoutAndRob()
    {
        // Passing true as the third argument gives the hand-set tasks, starting with Break 2
        // things.
        Play.Start("Game", 1, true);
        Play.Click("btnCloseShop");
        Assert.Equal("Break 2 things", Text("MissionName"));
        Assert.Equal("0/2", Text("MissionProgress"));
        var crate = Object.FindObjectsOfType<Breakable>().First(b => b.name == "Crate");
        // Three touches, with 0.3 seconds between them and a move to StartPoint after each, break
        // the crate and count one of the two breaks.
        for (int touch = 0; touch < 3; touch++)
        {
            Host.Wait(0.3f);
            Player.transform.position = crate.transform.position;
            Host.Step();
            Play.Goto("StartPoint");
        }
        Assert.Equal("1/2", Text("MissionProgress"));
        Assert.All(crate.innerObjects, c => Assert.True(c.GetComponent<Rigidbody>().velocity.magnitude > 0));
        Host.Wait(3.1f);
        // Unity's == null is true for a destroyed object, so this checks the crate was destroyed
        // after 3.1 seconds.
        Assert.True(crate == null);
        // The remaining breakables are told to keep their main object and collider, so after the
        // second break two Crate objects remain to count.
        foreach (var kept in Object.FindObjectsOfType<Breakable>())
        {
            kept.destroyMainObject = false;
            kept.disableMainCollider = false;
        }
        for (int touch = 0; touch < 3; touch++)
        {
            Host.Wait(0.3f);
            Play.Goto("Crate");
            Play.Goto("StartPoint");
        }
        Host.Wait(3.1f);
        Assert.Equal(2, Count("Crate"));
        Assert.Equal("Knockout 1 customers", Text("MissionName"));
        Fight("Customer");
        Assert.Equal("Rob 1 cashiers", Text("MissionName"));
        // Exactly one MapNavigator has a parent named Cashier.
        Assert.Single(Object.FindObjectsOfType<MapNavigator>(), m => m.transform.parent.name == "Cashier");
        Fight("Cashier");
        Assert.Equal("Get back to exit", Text("MissionName"));
        var shed = Find("ShedDoor");
        // Locking the shed door must turn off its animator and collider and freeze every axis of
        // its rigidbody.
        shed.GetComponent<Doors>().IsLocked = true;
        Assert.False(shed.GetComponent<Animator>().enabled);
        Assert.False(shed.GetComponent<Collider>().enabled);
        Assert.Equal(RigidbodyConstraints.FreezeAll, shed.GetComponent<Rigidbody>().constraints);
        Assert.Equal(0, Host.Errors);
        int allies = Object.FindObjectsOfType<BotAlly>().Length;
        // Activating an extra Break task directly must add BotAlly objects.
        new Task(TaskType.Break, 3, out _).Activate();
        Assert.True(Object.FindObjectsOfType<BotAlly>().Length > allies);
    }
}
