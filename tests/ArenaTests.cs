/*
 * Plays the Arena scene and checks aiming, shooting, damage, enemy spawning, pause and game-over
 * dialogs, crates, the bird, the help hand, sounds and the trajectory. Every test starts with Open
 * on Arena, at times with a number that NewEnemiesGetHelmetsExtrasAndApples passes as a seed. It
 * then drives input and time through Do and searches the text Do returns for lines such as "sound
 * shoot". State is read back from the archers, arrows, crate and bird reached through Player,
 * Enemy, Flying and Get, and labels are read through Text by scene path. Shots at a target are set
 * up by FullShot followed by PutInWay with that target's transform.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class ArenaTests
{
    static string Text(string path) => ((Text)Cache.GetComponent(path, "Text")).text;
    /// <summary>
    /// Gives life in percent from the bar's height. HitsDamageByPart pairs 2 hits with 80 and 4
    /// with 60, and AppleHealsTheShooter expects 100 at 0 hits, so a full bar has a y scale of 112,
    /// which divides to 100.
    /// </summary>
    static float Life(Archer a) => a.transform.Find("livebar/live").localScale.y / 1.12f;

    [Fact]
    public void AimTurnsTheHandsWithinTheirLimits()
    {
        Open("Arena");
        var hands = Player.hands.transform;
        // This drag runs (1, −0.5) from the press, about 1.118 long. The force label 8.9 equals 20
        // × 1.118 / 2.5 ≈ 8.94, the same speed ReleaseShootsAgainstTheDrawAndReloads expects for
        // this drag. The 14 degree angle is checked on the label and on the hands' transform.
        Do("down " + At(7.5f, -2.6f), "drag " + At(8.5f, -3.1f), "wait 0.3");
        Assert.Equal("A: 14 °", Text("Canvas/Info/txtA"));
        Assert.Equal("F: 8.9", Text("Canvas/Info/txtV"));
        Assert.Equal(14, hands.eulerAngles.z, 0);
        Assert.True(hands.Find("arrow").localPosition.x < 0.25f);
        // This drag runs (1.3, −2.3) from the press, about 2.64 long, yet the label must read 20
        // rather than the 21.1 that 20 × 2.64 / 2.5 would give.
        Do("drag " + At(8.8f, -4.9f), "wait 0.1");
        Assert.Equal("F: 20", Text("Canvas/Info/txtV"));

        // Steeper than 80 degrees down, or 45 up, leaves the hands where they were.
        float z = hands.eulerAngles.z;
        Do("drag " + At(6.6f, -4.6f), "wait 0.1", "drag " + At(6.6f, 0f), "wait 0.1");
        Assert.Equal(z, hands.eulerAngles.z, 2);

        Open("Arena");
        Do("touch began " + At(7.5f, -2.6f), "touch moved " + At(8.5f, -3.1f), "wait 0.1");
        Assert.Equal("A: 14 °", Text("Canvas/Info/txtA"));
    }

    [Fact]
    public void ReleaseShootsAgainstTheDrawAndReloads()
    {
        Open("Arena");
        string printed = Do("down " + At(7.5f, -2.6f), "drag " + At(8.5f, -3.1f), "up " + At(8.5f, -3.1f), "wait 0.04");
        Assert.Contains("sound shoot", printed);
        arrow a = Flying;
        // 20 × 1.118 / 2.5 ≈ 8.94 is checked to one decimal, and the arrow must leave up and to
        // the left, against the rightward draw.
        Assert.Equal(20 * 1.118f / 2.5f, a.rb.velocity.magnitude, 1);
        Assert.True(a.rb.velocity.x < 0 && a.rb.velocity.y > 0);
        float vy = a.rb.velocity.y;
        Do("wait 0.1");
        // Only gravity acts on the flying arrow, so 0.1 s takes 9.81 × 0.1 = 0.981 off its y
        // velocity, as the stub's Physics2D step computes.
        Assert.Equal(vy - 9.81f * 0.1f, a.rb.velocity.y, 2);
        Assert.Null(Player.arrow);
        Do("wait 0.3");
        Assert.NotNull(Player.arrow);
    }

    [Fact]
    public void TapOrReleaseLeftOfTheHandsShootsNothing()
    {
        Open("Arena");
        // A press and release on one spot, and a draw pulled back to x 5, left of the press at
        // 7.5, must both shoot nothing and leave the arrow in the hands.
        Assert.DoesNotContain("sound shoot", Do("down " + At(7.5f, -2.6f), "up " + At(7.5f, -2.6f), "wait 0.1"));
        Assert.DoesNotContain("sound shoot", Do("down " + At(7.5f, -2.6f), "drag " + At(8.5f, -3.1f), "drag " + At(5f, -3.1f), "up " + At(5f, -3.1f), "wait 0.1"));
        Assert.NotNull(Player.arrow);
    }

    /// <summary>
    /// Each part maps to a hit count and the life left: a leg counts 2 (80 left) and the body 4 (60
    /// left). The head counts 1001, which empties the bar and prints the mech and death sounds in
    /// that order.
    /// </summary>
    [Theory]
    [InlineData("leg", 2, 80, "sound boom")]
    [InlineData("body", 4, 60, "sound boom")]
    [InlineData("head", 1001, 0, "sound mech\nsound death")]
    public void HitsDamageByPart(string part, int damage, int life, string sounds)
    {
        Open("Arena");
        Archer enemy = Enemy;
        FullShot();
        PutInWay(enemy.transform.Find(part));
        string printed = Do("wait 0.5");
        Assert.Equal(damage, enemy.popadaniy);
        Assert.Equal(life, Life(enemy), 1);
        Assert.Contains(sounds, printed);
        Assert.Equal(part == "head", enemy.transform.Find("headshot").GetComponent<Animator>().triggers.Contains("enabled"));
        // The shot arrow, named arrow1 with owner archer, must end up as a child of the enemy it
        // hit.
        Assert.Equal(enemy.transform, Engine.All().First(g => g.name == "arrow1" && g.GetComponent<arrow>().owner == "archer").transform.parent);
    }

    [Fact]
    public void KilledEnemyLeavesAndANewOneComes()
    {
        Open("Arena");
        Archer enemy = Enemy;
        FullShot();
        PutInWay(enemy.transform.Find("head"));
        Do("wait 1");
        Assert.True(enemy.isKilled);
        Assert.True(enemy.transform.Find("plus1").GetComponent<Animator>().triggers.Contains("enabled"));
        Do("wait 1.5");
        Assert.Null(Get("enemy"));
        Assert.Equal("1", Text("Canvas/Score"));
        Archer next = Get<Archer>("enemy1");
        Assert.Equal(-1, next.znak);
        Assert.True(next.transform.position.x <= 0);
        Do("wait 3");
        Assert.Contains("sound shoot", Do("wait 3"));
    }

    [Theory]
    [InlineData(7, 5, 0, false, false, false)]
    [InlineData(7, 11, 3, true, true, true)]
    public void NewEnemiesGetHelmetsExtrasAndApples(int seed, int score, int hurt, bool helmet, bool extra, bool apple)
    {
        Open("Arena", seed);
        // The score is set one below the case's value, and KilledEnemyLeavesAndANewOneComes shows
        // that one kill brings it up by 1. With the seed fixing the random draws, whether the
        // helmet, apple and enemy2 appear rests on seed, score and the player's hit count
        // together.
        Get<Arena>("Main Camera").score = score - 1;
        Player.popadaniy = hurt;
        Enemy.popadanie(1001);
        Do("wait 2.3");
        Archer next = Get<Archer>("enemy1");
        Assert.Equal(helmet, next.transform.Find("shlem2").gameObject.activeSelf);
        Assert.Equal(apple, next.transform.Find("apple").gameObject.activeSelf);
        Do("wait 3.1");
        Assert.Equal(extra, Get("enemy2") != null);
    }

    [Fact]
    public void RobotAimsNeverBelowThePlayerAndShootsUnlessPaused()
    {
        Open("Arena");
        Archer enemy = Enemy;
        Assert.Contains("sound shoot", Do("wait 0.6"));
        Assert.Contains(Engine.All(), g => g.GetComponent<arrow>() is arrow a && a.owner == "enemy" && a.rb.velocity.x > 0);

        enemy.debug = true;
        Vector3 p = Player.transform.position, e = enemy.transform.position;
        // line is the angle in degrees from the enemy to the player. Every autoRotateHands result
        // over 12 waits of 0.02 s must be at least that, with 0.01 of slack, so the robot never
        // aims below the player.
        float line = Mathf.Atan2(p.y - e.y, p.x - e.x) * Mathf.Rad2Deg;
        string printed = "";
        for (int i = 0; i < 12; i++)
            printed += Do("wait 0.02") + Printed(() => Assert.True(enemy.autoRotateHands().x >= line - 0.01f));
        Assert.Contains("RANDOM VISTREL", printed);
        Assert.Contains("FOUND for", printed);
        enemy.debug = false;

        Do("click btnPause");
        Assert.DoesNotContain("sound shoot", Do("wait 6"));
        Do("click btnResume");
        Assert.Contains("sound shoot", Do("wait 3"));
        enemy.stopGame();
        Assert.DoesNotContain("sound shoot", Do("wait 6"));
    }

    [Theory]
    [InlineData(0, "1")]
    [InlineData(5, "5")]
    public void PlayerKilledStopsEveryEnemyAndShowsTheBestScore(int best, string shown)
    {
        Open("Arena");
        // The shown and saved best is the larger of the stored value and this game's score of 1
        // from the enemy killed below. A stored 0 becomes 1, while a stored 5 stays 5.
        PlayerPrefs.SetInt("best", best);
        Enemy.popadanie(1001);
        Do("wait 2.3");
        Archer next = Get<Archer>("enemy1");
        Player.popadanie(1001);
        Do("wait 2.3");
        Assert.True(next.stopFlag);
        Assert.True(Get<Animator>("dialog").bools.GetValueOrDefault("visible"));
        Assert.Contains("images: Images/bg0 btnPause gameover ", Do("show"));
        Assert.Equal("1", Text("Canvas1/dialog/txtScore"));
        Assert.Equal(shown, Text("Canvas1/dialog/txtBest"));
        Assert.Equal(int.Parse(shown), PlayerPrefs.GetInt("best"));
        Assert.DoesNotContain("sound shoot", Do("wait 6"));
    }

    [Fact]
    public void PauseStopsInputAndHelpUntilResumed()
    {
        Open("Arena");
        Do("wait 0.6", "click btnPause");
        var arena = Get<Arena>("Main Camera");
        Assert.True(arena.isPaused);
        Assert.Contains("images: Images/bg0 btnPause pause ", Do("show"));
        // While paused, a full draw and release shoots nothing, no one shoots for 7 s, the angle
        // label stays empty and the help hand stays off.
        Assert.DoesNotContain("sound shoot", Do("down " + At(7.5f, -2.6f), "drag " + At(8.5f, -3.1f), "up " + At(8.5f, -3.1f), "wait 7"));
        Assert.Equal("", Text("Canvas/Info/txtA"));
        Assert.False(Get<Animator>("ruka").bools.GetValueOrDefault("enabled"));
        Do("click btnResume");
        Assert.False(arena.isPaused);
        Assert.False(Get<Animator>("dialog").bools.GetValueOrDefault("visible"));

        Player.popadanie(1001);
        Do("wait 2.3", "click btnResume", "wait 0.5");
        Assert.Equal("Arena", Engine.scene);
        Assert.NotNull(Player);
        Assert.Equal("0", Text("Canvas/Score"));
    }

    [Theory]
    [InlineData("btnRestart", "Arena")]
    [InlineData("btnReset", "Arena")]
    [InlineData("btnHome", "Main")]
    public void DialogButtonsFadeToAnotherScene(string button, string scene)
    {
        Open("Arena");
        Get<Arena>("Main Camera").updateScore(3);
        Archer old = Player;
        Do("click btnPause", "click " + button, "wait 0.5");
        Assert.Equal(scene, Engine.scene);
        // Object's == counts a destroyed object as null, so this holds once the scene change has
        // destroyed the old player.
        Assert.True(old == null);
        if (scene == "Arena") Assert.Equal("0", Text("Canvas/Score"));
    }

    [Fact]
    public void HelmetIsKnockedOffAndPutBack()
    {
        Open("Arena");
        Archer enemy = Enemy;
        // After odelShlem puts the helmet on, an arrow into it rings dzin and costs no hit. It
        // knocks the helmet loose to fall below the enemy, and the head collider turns into a
        // trigger.
        enemy.odelShlem();
        Transform helmet = enemy.transform.Find("shlem2");
        FullShot();
        PutInWay(helmet);
        Assert.Contains("sound dzin", Do("wait 0.3"));
        Assert.Equal(0, enemy.popadaniy);
        Assert.False(helmet.GetComponent<Rigidbody2D>().isKinematic);
        Assert.True(helmet.position.y < enemy.transform.position.y);
        Assert.True(enemy.transform.Find("head").GetComponent<CircleCollider2D>().isTrigger);

        enemy.odelShlem();
        Assert.True(helmet.GetComponent<Rigidbody2D>().isKinematic);
        Assert.Equal(0.241f, helmet.localPosition.y, 3);
        Assert.False(enemy.transform.Find("head").GetComponent<CircleCollider2D>().isTrigger);
    }

    [Fact]
    public void CrateDropsWithAPictureAndExplodesInTime()
    {
        // By 5.1 s the crate is falling with x within ±5.5. Only the picture at objs[boxType] may
        // be visible; every other entry is null or has alpha 0.
        Open("Arena", 2);
        var crate = Get<parachute>("parashut");
        Do("wait 5.1");
        Assert.False(crate.rb.isKinematic);
        Assert.InRange(crate.transform.position.x, -5.5f, 5.5f);
        Assert.Equal(new[] { crate.objs[(int)crate.boxType] }, crate.objs.Where(o => o != null && o.color.a > 0));
        Vector3 box = crate.box.transform.position;
        Assert.Contains("sound vzriv", Do("wait 10"));
        var exp = Get("exp");
        Assert.Equal("explosion", exp.GetComponent<Animator>().state);
        Assert.True(exp.transform.position.y < box.y);
        Do("wait 0.5");
        Assert.Equal(new Vector3(0, 6, 0), exp.transform.position);
        crate.debug = true;
        Assert.Single(Regex.Matches(Do("wait 5"), "generateBoxType"));
        Assert.False(crate.rb.isKinematic);
    }

    [Theory]
    [InlineData(BoxType.Apple)]
    [InlineData(BoxType.Shlem)]
    [InlineData(BoxType.Roger)]
    public void ArrowExplodesTheCrateForTheShooter(BoxType type)
    {
        Open("Arena");
        var crate = Get<parachute>("parashut");
        crate.boxType = type;
        Archer player = Player;
        player.popadanie(4);
        FullShot();
        arrow a = Flying;
        PutInWay(crate.box.transform);
        Assert.Contains("sound vzriv", Do("wait 0.2"));
        Assert.True(a == null);
        // The player starts with 4 hits. An apple crate clears them to 0, a Roger crate adds 1001
        // for 1005, and a helmet crate leaves 4 but puts a helmet on.
        Assert.Equal(type == BoxType.Apple ? 0 : type == BoxType.Roger ? 1005 : 4, player.popadaniy);
        Assert.Equal(type == BoxType.Shlem, player.transform.Find("shlem2").gameObject.activeSelf);
    }

    [Theory]
    [InlineData(BoxType.Empty)]
    [InlineData(BoxType.Shlem)]
    public void CrateFallingOnAnArcherGivesItsEffect(BoxType type)
    {
        Open("Arena");
        var crate = Get<parachute>("parashut");
        crate.boxType = type;
        Archer enemy = Enemy;
        // Adding the gap from the box to a point 0.8 above the head moves the whole crate so that
        // its box lands there. For example, a head at (−4, −1) and a box at (1, 6) give a target
        // of (−4, −0.2) and shift the crate by (−5, −6.2).
        crate.transform.position += enemy.transform.Find("head").position + new Vector3(0, 0.8f, 0) - crate.box.transform.position;
        crate.rb.isKinematic = false;
        crate.rb.velocity = new Vector2(0, -3);
        Assert.Equal(type != BoxType.Empty, Do("wait 0.5").Contains("sound vzriv"));
        Assert.Equal(type == BoxType.Shlem, enemy.transform.Find("shlem2").gameObject.activeSelf);
        Assert.Equal(0, enemy.popadaniy);
    }

    [Fact]
    public void ArrowThroughTheParachuteLetsTheCrateFallFree()
    {
        Open("Arena");
        var crate = Get<parachute>("parashut");
        Do("wait 5.1");
        FullShot();
        arrow a = Flying;
        PutInWay(crate.transform);
        Do("wait 0.1");
        Assert.Equal(0, crate.sr.color.a);
        Assert.False(crate.GetComponent<ConstantForce2D>().enabled);
        Assert.False(a.isProcessed);
        float v = crate.rb.velocity.y;
        Do("wait 0.1");
        // With the constant force off, only gravity acts, so 0.1 s takes 9.81 × 0.1 = 0.981 off
        // the y velocity.
        Assert.Equal(v - 0.981f, crate.rb.velocity.y, 2);
    }

    [Fact]
    public void CrateLeavingTheScreenIsStoppedAndDroppedAgain()
    {
        Open("Arena");
        var crate = Get<parachute>("parashut");
        Do("wait 5.1");
        // A crate placed falling near the bottom edge is caught within one 0.1 s wait and held
        // kinematic at rest. It is dropped again 5 s later from y 6.5.
        crate.transform.position = new Vector3(0, -4.9f, 0);
        crate.rb.velocity = new Vector2(0, -3);
        Do("wait 0.1");
        Assert.True(crate.rb.isKinematic);
        Assert.Equal(Vector2.zero, crate.rb.velocity);
        Do("wait 5");
        Assert.False(crate.rb.isKinematic);
        Assert.Equal(6.5f, crate.transform.position.y, 1);
    }

    [Fact]
    public void AppleHealsTheShooter()
    {
        Open("Arena");
        Archer enemy = Enemy, player = Player;
        enemy.showApple();
        player.popadanie(4);
        // This bare object named arrow1 under the player stands for a stuck arrow, which the
        // apple's healing must remove.
        new GameObject("arrow1").transform.SetParent(player.transform);
        FullShot();
        Transform apple = enemy.transform.Find("apple");
        PutInWay(apple);
        Do("wait 0.1");
        Assert.Equal(0, player.popadaniy);
        Assert.Equal(100, Life(player), 1);
        Assert.Null(player.transform.Find("arrow1"));
        Assert.True(apple.GetComponent<ParticleSystem>().isPlaying);
        Do("wait 1");
        Assert.Null(enemy.transform.Find("apple"));
    }

    [Fact]
    public void BirdFliesFallsWhenHitAndFliesAgain()
    {
        Open("Arena");
        var bird = Get<Bird>("bird");
        Do("wait 8");
        // The check is to 0 decimals, so after 8 s the bird must be within about half a unit of x
        // 0.
        Assert.Equal(0, bird.transform.position.x, 0);
        FullShot();
        PutInWay(bird.transform);
        Assert.Contains("sound shik", Do("wait 0.1"));
        Assert.False(bird.rb.isKinematic);
        Assert.Equal("arrow1", bird.transform.GetChild(0).name);
        float y = bird.transform.position.y;
        Do("wait 0.3");
        Assert.True(bird.transform.position.y < y);
        Do("wait 5");
        Assert.False(bird.isKilled);
        Assert.True(bird.rb.isKinematic);
        Assert.Equal(0, bird.transform.childCount);
    }

    [Fact]
    public void HelpHandShowsAfterThreeHundredStepsWithoutAShot()
    {
        Open("Arena");
        // The robot is stopped so that no enemy shot counts. The hand must be off at 5.9 s and on
        // at 6.1 s, so it first shows near 6 s after opening; it is off again 2 s later.
        Enemy.stopGame();
        var hand = Get<Animator>("ruka");
        Do("wait 5.9");
        Assert.False(hand.bools.GetValueOrDefault("enabled"));
        Do("wait 0.2");
        Assert.True(hand.bools.GetValueOrDefault("enabled"));
        Do("wait 2");
        Assert.False(hand.bools.GetValueOrDefault("enabled"));
    }

    [Fact]
    public void SoundsPlayOnFreeSourcesWithVolumeAndDelay()
    {
        Open("Arena");
        Enemy.stopGame();
        Archer p = Player;
        // The spec boom:0.5#100 prints as volume 0.5 with delay 100, and the call returns 0.4.
        Assert.Equal("sound boom volume 0.5 delay 100\n", Printed(() => Assert.Equal(0.4f, p.PlayAudioFile("boom:0.5#100"), 3)));
        Printed(() => p.PlayAudioFile("dzin"));
        Assert.Equal("dzin", p.audios[1].clip.name);
        Assert.True(p.audios[0].isPlaying);
        Assert.Equal("sound mech\n", Printed(() => p.StartCoroutine(p.PlaySoundList(new System.Collections.ArrayList { "mech", "death:0.5" }, 0f, null))));
        Assert.Equal("sound death volume 0.5\n", Do("wait 0.3"));
        Assert.Equal(0, p.PlayAudioFile("nosuch"));
        p.sndState = false;
        Assert.Equal("", Printed(() => Assert.Equal(0, p.PlayAudioFile("boom"))));
    }

    [Fact]
    public void TrajectoryHasFiftyPointsAndDrawsThePath()
    {
        Open("Arena");
        Archer p = Player;
        p.initTraektory();
        Transform points = Get("traektory").transform;
        // There are fifty points, the last named p50, and showTraektory prints one line per gap
        // between them, 49 in all.
        Assert.Equal(50, points.childCount);
        Assert.Equal("p50", points.GetChild(49).name);
        string[] lines = Printed(() => p.showTraektory(30, 10)).Split('\n', System.StringSplitOptions.RemoveEmptyEntries);
        Assert.Equal(49, lines.Length);
        Vector3 h = p.hands.transform.position;
        Assert.Equal("line " + (Vector2)h + " -> " + new Vector2(h.x, h.y), lines[0]);
        // The first segment starts and ends at the hands. The second ends 0.3 to the left, at the
        // height that traektory(30, 10) gives for x −0.3.
        Assert.EndsWith("-> " + new Vector2(h.x - 0.3f, h.y + new traektory(30, 10).y(-0.3f)), lines[1]);
    }
}
