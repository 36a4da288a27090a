// The start: loads the first scene as Unity's player would and plays it by commands read from standard input.
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        int seed = Environment.TickCount;
        string scene = "Loading";
        bool handSetTasks = false;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--seed") seed = int.Parse(args[++i]);
            else if (args[i] == "--scene") scene = args[++i];
            else if (args[i] == "--hand-set-tasks") handSetTasks = true;
        }
        Console.WriteLine("Seed " + seed + ". Commands: click NAME, goto NAME, wait SECONDS, look, quit");
        Play.Start(scene, seed, handSetTasks);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            if (!Play.Run(line)) break;
        }
        Console.WriteLine("Thrown messages: " + Host.Errors);
    }
}
