/*
 * Checks behaviour that spans several systems: every scene starting without errors, the cameras,
 * radar icon and arrow following a swapped player, billboards, the generated world, ragdolls, the
 * performance grade, the TestAds screen, and small timed parts. Most tests start a level through
 * StartLevel. They then set PlayerPrefs, Host.FrameTime or component fields directly and advance
 * time with Host.Wait or Host.Step before checking.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Playing;

// Cameras and pointers, world variety, ragdolls, the performance checker, the SDK check screen, small parts.
public class ViewTests
{
    static playerControl Player => playerControl.Instance;

    [Theory]
    [InlineData("Loading", false)]
    [InlineData("Menu", false)]
    [InlineData("Game", false)]
    [InlineData("Game", true)]
    [InlineData("TestAds", false)]
    public void EverySceneLoadsAndRunsWithoutAThrownMessage(string scene, bool handSetTasks)
    {
        // Each listed scene starts with seed 2 and runs for three seconds; it must still be active
        // with no recorded errors.
        Play.Start(scene, 2, handSetTasks);
        Host.Wait(3);
        Assert.Equal(scene, Host.ActiveSceneName);
        Assert.Equal(0, Host.Errors);
    }

    [Fact]
    public void CamerasAndRadarIconFollowTheActivePlayerAfterASwitch()
    {
        StartLevel("Find relic");
        Play.Goto("Key(Clone)");
        Play.Goto("Relic(Clone)");
        PlayerPrefs.SetInt("money", 200);
        Play.Click("btnShop");
        Play.Click("btnBuyArmor1");
        Play.Click("btnCloseShop");
        // The armour purchase swaps in Korin1 mid-level, and five seconds are given for the
        // cameras and icon to settle.
        Play.Goto("SpawnPoint");
        Host.Wait(5);
        var at = Player.transform.position;
        Assert.Equal("Korin1", Player.name);
        // The main camera must sit within 0.2 of the player's position plus (0, 10, -8), and the
        // radar camera exactly 30 above the player.
        Assert.True(Vector3.Distance(Find("Main Camera").transform.position, at + new Vector3(0, 10, -8)) < 0.2f);
        Assert.Equal(at + new Vector3(0, 30, 0), Find("RadarCamera").transform.position);
        var icon = Find("RadarIcon").transform;
        // The icon lies 15 units from the player, checked to three decimal places, on the same
        // side as its parent, which is the arrow's target.
        Assert.Equal(15, Vector3.Distance(icon.position, at), 3);
        Assert.True(Vector3.Dot(icon.position - at, icon.parent.position - at) > 0);
        Assert.Equal(icon.parent, Player.arrow.GetComponent<Arrow>().target);
        // A dot product above 0.999 means the arrow points at the target within about 2.6 degrees.
        Assert.True(Vector3.Dot(Player.arrow.transform.forward, (icon.parent.position - at).normalized) > 0.999f);
    }

    [Fact]
    public void ArrowHidesWithoutATargetAndBillboardsFaceTheCameraAtASteadySize()
    {
        StartLevel("Kill Troll");
        Assert.True(Player.arrow.activeSelf);
        Play.Goto("Key(Clone)");
        Host.Step();
        // Once the key is taken the arrow has no target and is hidden after one Step.
        Assert.False(Player.arrow.activeSelf);
        var canvases = Object.FindObjectsOfType<Billboard>().Select(b => b.transform).Take(2).ToArray();
        var camera = Camera.main.transform;
        foreach (var canvas in canvases)
            Assert.True(Vector3.Dot(canvas.forward, (camera.position - canvas.position).normalized) > 0.99f);
        // Size divides scale by depth along the camera's forward axis. Equal values mean each
        // canvas is scaled in proportion to its distance, so both look the same size on screen.
        float Size(Transform t) => t.localScale.x / Vector3.Dot(t.position - camera.position, camera.forward);
        Assert.Equal(Size(canvases[0]), Size(canvases[1]), 4);
    }

    [Fact]
    public void WorldIsMadeOfOneRandomPickOfEachKind()
    {
        Play.Start("Game", 5);
        Host.Step();
        Assert.Equal(1, Count("Props(Clone)"));
        Assert.Equal(1, Count("Tree(Clone)") + Count("Rock(Clone)"));
        Assert.Equal(1, Count("Town(Clone)") + Count("Harbor(Clone)"));
        // WorldInit is gone after one Step, and Generator keeps exactly one child.
        Assert.Null(Object.FindObjectOfType<WorldInit>());
        Assert.Equal(1, Find("Generator").transform.childCount);
        // == binds tighter than ^, so exactly one must hold: Crates1 plus Crates2 totals 2, or
        // Sacks counts 1.
        Assert.True(Count("Crates1") + Count("Crates2") == 2 ^ Count("Sacks") == 1);
        Assert.Contains(Find("Wall").GetComponent<Renderer>().material.name, new[] { "Brick", "Stone", "Wood" });
    }

    [Fact]
    public void RagdollTakesThePoseAndIsPushed()
    {
        Play.Start("Game", 1);
        var dummy = Find("Dummy");
        dummy.transform.Find("Hips").localPosition = new Vector3(0, 1, 0);
        var loader = dummy.GetComponent<RagdollLoader>();
        // Load hides the dummy and returns the new model's Hips at the dummy's moved hips
        // position.
        var pelvis = loader.Load();
        Assert.Equal("Hips", pelvis.name);
        Assert.Equal(dummy.transform.Find("Hips").position, pelvis.position);
        Assert.False(dummy.activeSelf);
        var helper = new RagdollHelper(loader.newModel);
        // Every rigidbody is frozen until TurnOn, which makes all of them non-kinematic and gives
        // the pelvis velocity.
        Assert.All(helper.rbs, rb => Assert.Equal(RigidbodyConstraints.FreezeAll, rb.constraints));
        helper.TurnOn(new Vector3(-10, 0, 20), 5);
        Assert.All(helper.rbs, rb => Assert.False(rb.isKinematic));
        Assert.True(pelvis.GetComponent<Rigidbody>().velocity.magnitude > 0);

        // The dummy is activated again before each load because the previous load hid it.
        dummy.SetActive(true);
        loader.PunchLoad(dummy.transform.position + Vector3.forward, 4);
        // A punch from one unit in front with force 4 must give a hips velocity of (0, 4, -4)
        // normalized times 4, about (0, 2.83, -2.83).
        Assert.Equal(new Vector3(0, 4, -4).normalized * 4, loader.newModel.transform.Find("Hips").GetComponent<Rigidbody>().velocity);
        dummy.SetActive(true);
        loader.ExplosionLoad(dummy.transform.position, 2);
        Assert.All(loader.newModel.GetComponentsInChildren<Rigidbody>(), rb => Assert.True(rb.velocity.magnitude > 0));
    }

    [Fact]
    public void SlowFramesRaiseThePerformanceGrade()
    {
        StartLevel("Kill Troll");
        Host.Wait(14);
        Assert.Equal(0, PlayerPrefs.GetInt("PerfomanceGrade"));
        // Fourteen seconds at normal frame times keep grade 0. Frames of 0.05 seconds for 11 more
        // seconds must raise the grade to 1 and set fixedDeltaTime to 0.03.
        Host.FrameTime = 0.05f;
        Host.Wait(11);
        Assert.Equal(1, PlayerPrefs.GetInt("PerfomanceGrade"));
        Assert.Equal(0.03f, Time.fixedDeltaTime);
    }

    [Fact]
    public void SdkCheckScreenShowsTheAdAnswerAndTheBookFromItsFile()
    {
        Play.Start("TestAds", 1);
        Host.Step();
        Assert.Equal("Загрузка данных..\n", Text("CharText"));
        // After one second CharText must contain every line checked below, and LoadingPanel must
        // be gone.
        Host.Wait(1);
        Assert.Contains("Не загружены данные по Crosspromo и Youtube", Text("CharText"));
        Assert.Contains("Облако недоступно", Text("CharText"));
        Assert.Contains("Загружены данные из <b>файла</b>", Text("CharText"));
        Assert.Contains("1 - Korin (23) <color=red>120</color>", Text("CharText"));
        Assert.Null(Find("LoadingPanel"));
        Play.Click("btnRestart");
        Assert.Equal("Menu", Host.ActiveSceneName);
    }

    [Fact]
    public void SmallPartsActivateSwapClickAndDestroy()
    {
        Play.Start("TestAds", 1);
        Host.Step();
        // btnReward replaces the CharText label's text with Reward.
        Play.Click("btnReward");
        Assert.Equal("Reward\n", Text("CharText"));
        Play.Click("btnNextScene");
        Assert.Equal("Menu", Host.ActiveSceneName);

        StartLevel("Kill Troll");
        Assert.NotNull(Find("AdBanner"));
        Play.Click("btnPause");
        Host.Wait(5.1f);
        // The Tip object must be gone 5.1 seconds after pausing.
        Assert.Null(Find("Tip"));
        Play.Click("btnResume");
        Play.Goto("Key(Clone)");
        Play.Goto("BossDoor");
        Fight("Troll");
        Assert.NotNull(Find("Blood(Clone)"));
        Host.Wait(3.1f);
        // Blood left by the troll fight must disappear within 3.1 seconds.
        Assert.Null(Find("Blood(Clone)"));
        var goblin = Object.FindObjectsOfType<AiController>().First(b => b.name.StartsWith("Goblin"));
        // A goblin moved to (100, 0, 100) must be destroyed within two Steps.
        goblin.transform.position = new Vector3(100, 0, 100);
        Host.Step();
        Host.Step();
        Assert.True(goblin == null);
    }

    [Fact]
    public void StatBarFollowsItsFillAndBlinksUnderAQuarter()
    {
        StartLevel("Kill Troll");
        var ui = Object.FindObjectOfType<UIController>();
        // This call removes GameWindow and shows the energy icon instead of the health icon.
        ui.HealthPackScreen(true, false);
        Assert.Null(Find("GameWindow"));
        Assert.NotNull(Find("EnergyIcon"));
        Assert.Null(Find("HealthIcon"));
        ui.HealthPackBar(0.2f);
        Host.Wait(1);
        // A fill of 0.2 gives a bar width of 20, within 1, after one second.
        Assert.Equal(20, ui.healthPackScreenBar.bar.rectTransform.sizeDelta.x, 1);
        // Blink steps ten frames and returns the spread of the fader's alpha; a spread over 0.5
        // counts as blinking.
        float Blink()
        {
            var alphas = Enumerable.Range(0, 10).Select(i => { Host.Step(); return ui.healthPackScreenBar.fader.color.a; }).ToList();
            return alphas.Max() - alphas.Min();
        }
        Assert.True(Blink() > 0.5f);
        // At 0.8, above a quarter, the fader goes fully opaque. Setting 0.2 again must restart the
        // blinking.
        ui.HealthPackBar(0.8f);
        Host.Wait(0.2f);
        Assert.Equal(1, ui.healthPackScreenBar.fader.color.a);
        ui.HealthPackBar(0.2f);
        Assert.True(Blink() > 0.5f);

        ui.HealthPackScreen(false, true);
        var bar = Object.FindObjectOfType<Bar>();
        // A fill of 3 activates the first three of the five background children.
        bar.Fill = 3;
        Assert.Equal(new[] { true, true, true, false, false }, bar.childsBgs.Select(c => c.activeSelf));
        // ChangeTarget must set the mission label to the treasure text, centre it, and place
        // ThievePosition.
        MissionManager.Instance.ChangeTarget();
        Assert.Equal("STEAL THE \nTREASURE", Text("MissionName"));
        Assert.Equal(TextAnchor.MiddleCenter, Find("MissionName").GetComponent<Text>().alignment);
        Assert.NotNull(Find("ThievePosition"));
        Assert.Equal(0, Host.Errors);
    }
}
