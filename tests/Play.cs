using System;
using System.IO;
using System.Linq;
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
    public static string Do(params string[] commands) => Printed(() => { foreach (string c in commands) Program.Run(c); });

    public static string Printed(Action action)
    {
        TextWriter old = Console.Out;
        var printed = new StringWriter();
        Console.SetOut(printed);
        try {
            action();
        } finally {
            Console.SetOut(old);
        }
        return printed.ToString();
    }

    /// <summary>The screen pixels of a world point.</summary>
    public static string At(float x, float y) => FormattableString.Invariant($"{640 + x * 72} {360 + y * 72}");

    /// <summary>A full draw from above right of the player's hands to below right: a flat shot at force 20.</summary>
    public static string FullShot() => Do("down " + At(6.6f, -1f), "drag " + At(8.7f, -2.95f), "up " + At(8.7f, -2.95f), "wait 0.04");

    public static arrow Flying => Engine.All().Select(g => g.GetComponent<arrow>()).First(a => a != null && a.owner == "archer" && !a.rb.isKinematic);

    /// <summary>Puts the player's flying arrow just right of a target, so that it flies into it.</summary>
    public static void PutInWay(Transform target) => Flying.transform.position = target.position + new Vector3(0.6f, 0, 0);

    public static Archer Player => Get<Archer>("archer");
    public static Archer Enemy => Get<Archer>("enemy");
    public static GameObject Get(string name) => GameObject.Find(name);
    public static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
}
