using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// What the tests share: starting a scene as the player does, and reading the screen.
public static class Playing
{
    public static string Text(string name) => Object.FindObjectsOfType<Text>().First(t => t.name == name).text;

    public static GameObject Find(string name) => GameObject.Find(name);

    /// <summary>Loads the Game scene with the seed whose generated mission starts with that task, then closes the shop.</summary>
    public static void StartLevel(string firstTask)
    {
        for (int seed = 0; seed < 300; seed++)
        {
            Play.Start("Game", seed);
            Host.Step();
            if (Text("MissionName") == firstTask)
            {
                Assert.True(Play.Click("btnCloseShop"));
                return;
            }
        }
        Assert.Fail("No seed starts with " + firstTask);
    }
}
