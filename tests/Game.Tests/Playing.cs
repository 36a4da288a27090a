using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// What the tests share: starting a scene as the player does, and reading the screen.
public static class Playing
{
    /// <summary>
    /// First throws if no active Text has this name, which fails the test.
    /// </summary>
    public static string Text(string name) => Object.FindObjectsOfType<Text>().First(t => t.name == name).text;

    public static GameObject Find(string name) => GameObject.Find(name);

    /// <summary>
    /// Counts active objects only, matching the exact name.
    /// </summary>
    public static int Count(string name) => Object.FindObjectsOfType<Transform>().Count(t => t.name == name);

    /// <summary>Goes to the nearest living bot whose name starts so and attacks until it dies.</summary>
    public static AiController Fight(string name)
    {
        var player = playerControl.Instance.transform;
        // First throws when no living bot matches.
        var bot = Object.FindObjectsOfType<AiController>().Where(b => b.name.StartsWith(name) && !b.died)
            .OrderBy(b => Vector3.Distance(b.transform.position, player.position)).First();
        // At most 15 rounds. The bot is returned even if it is still alive, so callers assert died
        // themselves.
        for (int i = 0; i < 15 && !bot.died; i++)
        {
            Play.Goto(bot.name);
            Play.Click("btnAttack");
            Host.Wait(0.5f);
        }
        return bot;
    }

    /// <summary>Loads the Game scene with the seed whose generated mission starts with that task, then closes the shop.</summary>
    public static void StartLevel(string firstTask)
    {
        // Each seed generates a different mission. Seeds 0 to 299 are tried in order.
        for (int seed = 0; seed < 300; seed++)
        {
            Play.Start("Game", seed);
            // One step lets the mission text update before it is read.
            Host.Step();
            if (Text("MissionName") == firstTask)
            {
                // The shop opens on start and must close, or the level cannot be played.
                Assert.True(Play.Click("btnCloseShop"));
                return;
            }
        }
        Assert.Fail("No seed starts with " + firstTask);
    }
}
