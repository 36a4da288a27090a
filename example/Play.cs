// The player's part, as the host takes it from typed commands: a tap on a button, the joystick taking the player to
// an object, time passing, and a look at the screen.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Play
{
    /// <summary>Starts the game afresh at a scene, as the player does (tests start here too).</summary>
    public static void Start(string scene, int seed, bool handSetTasks = false)
    {
        // Order matters: Host is cleared first, HandSetTasks must be in place before Host.Load
        // runs the Game builder that reads it, and the seed is set before loading so scene
        // building draws the same random numbers for the same seed.
        Host.Reset();
        Scenes.HandSetTasks = handSetTasks;
        Scenes.Register();
        UnityEngine.Random.InitState(seed);
        Host.Load(scene);
    }

    /// <summary>Runs one command line; false once the player quits.</summary>
    public static bool Run(string line)
    {
        // Only the first word becomes the command and the rest stays whole, e.g. "goto Key Place"
        // gives command "goto" and argument "Key Place"; a blank line gives the command "" and
        // does nothing.
        var words = line.Trim().Split(new[] { ' ' }, 2);
        string argument = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "click":
                Click(argument);
                break;
            case "goto":
                Goto(argument);
                break;
            case "wait":
                // A missing or non-numeric duration falls through to the help text; the invariant
                // culture makes "0.5" parse the same whatever the machine's locale.
                if (!float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) goto default;
                Host.Wait(seconds);
                break;
            case "look":
                Console.Write(Look());
                break;
            case "quit":
                return false;
            case "":
                break;
            default:
                Console.WriteLine("Commands: click NAME, goto NAME, wait SECONDS, look, quit");
                break;
        }
        // Any command other than quit still ends the session here once the game itself has asked
        // to quit.
        return !Host.QuitRequested;
    }

    public static bool Click(string name)
    {
        // Disabled or non-interactable buttons are passed over, and when several share a name the
        // first one found is pressed; Host.Step then lets the game advance before the next
        // command.
        var button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name && b.enabled && b.interactable);
        if (button == null)
        {
            Console.WriteLine("No active button " + name);
            return false;
        }
        button.onClick.Invoke();
        Host.Step();
        return true;
    }

    public static bool Goto(string name)
    {
        var player = playerControl.Instance;
        // Picks the nearest object of that name other than the player; with no player the search
        // is skipped and the same not-found message is printed.
        var target = player == null ? null : UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == name && t.gameObject != player.gameObject)
            .OrderBy(t => Vector3.Distance(t.position, player.transform.position)).FirstOrDefault();
        if (target == null)
        {
            Console.WriteLine("Nothing named " + name + " to go to");
            return false;
        }
        Vector3 way = target.position - player.transform.position;
        // Turns the player on the flat plane only, and skips the turn when within 0.01 of the
        // target because a zero direction gives no rotation; the player is then placed straight
        // onto the target.
        if (way.magnitude > 0.01f) player.transform.rotation = Quaternion.LookRotation(new Vector3(way.x, 0, way.z));
        player.transform.position = target.position;
        Host.Step();
        return true;
    }

    public static string Look()
    {
        var screen = new StringBuilder("Scene: " + Host.ActiveSceneName + "\n");
        // Each enabled, non-blank text goes on one line, with its own line breaks shown as " | ".
        foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled && t.text.Trim().Length > 0))
            screen.Append("  " + text.name + ": " + text.text.Trim().Replace("\n", " | ") + "\n");
        var popups = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name.StartsWith("Popup")).Select(t => t.name);
        screen.Append("Popups: " + string.Join(", ", popups) + "\n");
        var player = playerControl.Instance;
        // Money is read from PlayerPrefs rather than the player object, under the same key
        // AddMoney writes.
        if (player != null)
            screen.AppendFormat(CultureInfo.InvariantCulture, "Player {0}: health {1}/{2}, energy {3}, money {4}, key {5}, target {6}, at {7}\n",
                player.name, player.healthCurrent, player.healthMaximum, player.energyCurrent, PlayerPrefs.GetInt("money"),
                player.hasKey ? "yes" : "no", player.target == null ? "none" : player.target.name, player.transform.position);
        return screen.ToString();
    }
}
