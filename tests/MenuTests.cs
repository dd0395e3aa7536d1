/*
 * Drives the game as a player would: Program.Main reading commands from standard input, button
 * clicks in Main, the fade into Arena, and choices stored in PlayerPrefs. Opening a later scene
 * with samePrefs reuses the same prefs file, so the next scene can be checked against those
 * choices.
 */
using System.Collections.Generic;
using System;
using System.IO;
using Start;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void TheCommandLoopOpensTheMenuAndStartsTheGame()
    {
        string prefs = Path.GetTempFileName();
        TextWriter old = Console.Out;
        var printed = new StringWriter();
        // The 0.5 s wait lets the fade finish and Arena load before the second show; the last
        // click names no button, to check the error message.
        Console.SetIn(new StringReader("show\nclick btnStart\nwait 0.5\nshow\nclick nothing\n"));
        Console.SetOut(printed);
        try {
            Assert.Equal(0, Program.Main(new[] { "--seed", "3", "--prefs", prefs }));
        } finally {
            // Console.Out is restored even if Main throws, so later output isn't captured here.
            Console.SetOut(old);
        }
        string[] scenes = Array.FindAll(printed.ToString().Split('\n'), l => l.StartsWith("scene"));
        Assert.Equal(new[] { "scene Main", "scene Arena" }, scenes);
        Assert.Contains("no active button nothing", printed.ToString());
    }

    [Fact]
    public void StartFadesIntoTheArena()
    {
        Play.Open("Main");
        Play.Do("click btnStart");
        Assert.NotNull(Play.Get("Fader"));
        // The scene doesn't change on the click itself; it switches partway through the fade,
        // between 0.2 s and 0.5 s.
        Assert.Equal("Main", Engine.scene);
        Play.Do("wait 0.2");
        Assert.Equal("Arena", Engine.scene);
        Assert.NotNull(Play.Get("Fader"));
        Play.Do("wait 0.3");
        Assert.Null(Play.Get("Fader"));
    }

    [Fact]
    public void SoundIsSwitchedStoredAndHeededByTheArena()
    {
        Play.Open("Main");
        Play.Do("click btnSound");
        Assert.Equal(0, PlayerPrefs.GetInt("snd"));
        Play.Open("Main", samePrefs: true);
        Assert.Null(Play.Get("btnSound"));
        Assert.NotNull(Play.Get("btnSound1"));

        Play.Open("Arena", samePrefs: true);
        // With sound off, a full draw and release in the arena prints nothing about sound.
        Assert.DoesNotContain("sound", Play.Do("down " + Play.At(7.5f, -2.6f), "drag " + Play.At(8.5f, -3.1f), "up " + Play.At(8.5f, -3.1f), "wait 1"));

        Play.Open("Main", samePrefs: true);
        // The first click turns sound back on and removes btnSound1, so the second click finds no
        // active button.
        Assert.Equal("no active button btnSound1\n", Play.Do("click btnSound1", "click btnSound1"));
        Assert.Equal(1, PlayerPrefs.GetInt("snd"));
    }

    [Fact]
    public void BackgroundPickedInTheMenuShowsInTheArena()
    {
        Play.Open("Main");
        Play.Do("down 100 600", "up 100 600", "wait 0.02");
        var dialog = Play.Get<Animator>("dialog");
        Assert.True(dialog.bools.GetValueOrDefault("visible"));
        Play.Do("click bg1");
        Assert.False(dialog.bools.GetValueOrDefault("visible"));
        Assert.Equal(1, PlayerPrefs.GetInt("bg"));

        Play.Open("Arena", samePrefs: true);
        // The arena loads the background image matching the stored bg value.
        Assert.Contains("images: Images/bg1 ", Play.Do("show"));
    }
}
