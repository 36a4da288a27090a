// Stand-in for the ad, analytics and cloud SDK the game calls (GBNHZshow, GBNHZinit, GBNCloud, LANRIDORFlurry), written
// for this project: no service is reachable here, so each answers as it does offline and prints what it was asked.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public class GBNHZshow
{
    public static readonly GBNHZshow Instance = new GBNHZshow();
    public readonly List<string> Placements = new List<string>();

    public void Show(string placement)
    {
        Debug.Log("Ad placement \"" + placement + "\": no ad loaded, nothing shown");
        Placements.Add(placement);
    }
}

public class LANRIDORFlurry
{
    public static readonly LANRIDORFlurry Instance = new LANRIDORFlurry();
    public readonly List<string> Events = new List<string>();

    public void pSetEventStr(string eventName) => pSetEventKeyVal(eventName, null);

    public void pSetEventKeyVal(string eventName, string value)
    {
        string line = value == null ? eventName : eventName + ": " + value;
        Debug.Log("Analytics event " + line);
        Events.Add(line);
    }
}

namespace EVLATO.Internal
{
    public static class GBNHZinit
    {
        static readonly List<Action<bool>> listeners = new List<Action<bool>>();

        // The ad network is unreachable: each listener hears, after the attempt, that no ad data loaded.
        public static void AddOnLoadListener(Action<bool> listener)
        {
            listeners.Add(listener);
            Host.timers.Add(Tuple.Create<Action, float>(() =>
            {
                if (listeners.Contains(listener)) listener(false);
            }, Time.time + 0.5f));
        }

        public static void RemoveOnLoadListener(Action<bool> listener) => listeners.Remove(listener);
    }

    public static class GBNCloud
    {
        static readonly List<Action<string, bool>> listeners = new List<Action<string, bool>>();
        static string Books => Path.Combine(AppContext.BaseDirectory, "Assets", "StreamingAssets");

        // The cloud is unreachable: each book that ships as files is reported loaded from the file (false).
        public static void AddOnLoadListener(Action<string, bool> listener)
        {
            listeners.Add(listener);
            Host.timers.Add(Tuple.Create<Action, float>(() =>
            {
                foreach (var book in Directory.Exists(Books) ? Directory.GetDirectories(Books) : new string[0])
                    if (listeners.Contains(listener)) listener(Path.GetFileName(book), false);
            }, Time.time + 0.5f));
        }

        public static void RemoveOnLoadListener(Action<string, bool> listener) => listeners.Remove(listener);

        // Reads the sheet's file copy, a CSV with a header row of field names; null where there is no such sheet.
        public static T[] ReadSheet<T>(string book, string sheet) where T : new()
        {
            string file = Path.Combine(Books, book, sheet + ".csv");
            if (!File.Exists(file)) return null;
            var lines = File.ReadAllLines(file).Where(l => l.Trim().Length > 0).ToArray();
            var header = lines[0].Split(',');
            return lines.Skip(1).Select(line =>
            {
                var row = new T();
                var cells = line.Split(',');
                for (int i = 0; i < header.Length && i < cells.Length; i++)
                {
                    var field = typeof(T).GetField(header[i].Trim());
                    field?.SetValue(row, Convert.ChangeType(cells[i].Trim(), field.FieldType, CultureInfo.InvariantCulture));
                }
                return row;
            }).ToArray();
        }
    }
}

// The game imports these SDK namespaces but calls nothing in them; a namespace needs a type to be seen.
namespace Galledex.PropertiesLoader
{
    internal static class Namespace
    {
    }
}

namespace TgPromotionPageLoader
{
    internal static class Namespace
    {
    }
}
