using System;
using System.IO;
using Start;
using UnityEngine;
using Xunit;

// The scripts and the stand-in keep static state (the scene, Cache, PlayerPrefs): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Opens the start's scenes and types its commands, as a player would.</summary>
static class Play
{
    public static string prefs;

    public static void Open(string scene, int seed = 1, bool samePrefs = false)
    {
        if (!samePrefs) prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
        PlayerPrefs.file = prefs;
        UnityEngine.Random.InitState(seed);
        Program.Open(scene);
    }

    /// <summary>Runs the commands and returns what they printed.</summary>
    public static string Do(params string[] commands)
    {
        TextWriter old = Console.Out;
        var printed = new StringWriter();
        Console.SetOut(printed);
        try {
            foreach (string c in commands) Program.Run(c);
        } finally {
            Console.SetOut(old);
        }
        return printed.ToString();
    }

    /// <summary>The screen pixels of a world point.</summary>
    public static string At(float x, float y) => FormattableString.Invariant($"{640 + x * 72} {360 + y * 72}");

    public static GameObject Get(string name) => GameObject.Find(name);
    public static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
}
