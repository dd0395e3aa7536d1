/*
 * Checks single scripts in isolation: canvas coordinate conversion, vector parsing, the Cache
 * lookups, trajectory maths and the livebar, headshot and plus1 displays. Most tests open the
 * Arena scene through Play first, since the scripts read shared static scene state.
 */
using UnityEngine;
using Xunit;
using static Play;

public class CallsTests
{
    [Fact]
    public void WorldToCanvasMeasuresFromTheCanvasCentre()
    {
        Open("Arena");
        // The expected point is the world point times 72, the scale Play.At also uses: 40/9·72 =
        // 320 and -2.5·72 = -180.
        Assert.Equal(new Vector2(320, -180).ToString(), Get<Canvas>("Canvas").WorldToCanvas(new Vector3(40 / 9f, -2.5f, 0)).ToString());
    }

    [Fact]
    public void ParseStringToVector2ReadsBracketedPairs()
    {
        Open("Arena");
        Assert.Equal(new Vector2(1.5f, -2).ToString(), Get<Arena>("Main Camera").parseStringToVector2("(1.5, -2)").ToString());
    }

    [Fact]
    public void CacheRemoveDropsTheObjectAndItsComponentsOnly()
    {
        Open("Arena");
        GameObject archer = Get("archer");
        Assert.Same(Player, Cache.GetComponent("archer", "Archer"));
        var livebar = Cache.GetComponent(archer, "livebar", "Livebar");
        // After Remove, renaming the old archer and creating a new one shows whether Cache looks
        // the name up again instead of keeping the old entry.
        Cache.Remove("archer");
        archer.name = "player";
        var other = new GameObject("archer");
        Assert.Same(other, Cache.Get("archer"));
        Assert.Null(Cache.GetComponent("archer", "Archer"));
        // Entries keyed by a GameObject survive Remove of a name, so the livebar found through the
        // old archer is still returned.
        Assert.Same(livebar, Cache.GetComponent(other, "livebar", "Livebar"));
        Cache.Clear();
        Assert.Null(Cache.Get("enemy1"));
    }

    [Fact]
    public void TraektoryXInvertsY()
    {
        var tr = new traektory(45, 10);
        float y = tr.y(3);
        // At 45° and speed 10, 2·v²·cos² = 100, so y = 3·tan45 − 9.81·3²/100 ≈ 2.117.
        Assert.Equal(3 - 9.81f / 100 * 9, y, 3);
        Assert.Equal(3, tr.x(y, 1), 3);
        // The two roots for the same height sum to 100/9.81, so the far one is that sum minus 3,
        // about 7.19.
        Assert.Equal(100 / 9.81f - 3, tr.x(y, 2), 3);
    }

    [Fact]
    public void LivebarHeadshotAndPlus1Show()
    {
        Open("Arena");
        Archer p = Player;
        p.livebar.show(50);
        Transform live = p.transform.Find("livebar/live");
        Assert.Equal(56, live.localScale.y, 3);
        Assert.Equal(-0.5551f / 2, live.localPosition.y, 3);
        p.headshot.show();
        var plus1 = p.transform.Find("plus1").GetComponent<Plus1>();
        plus1.show();
        // Both animators are enabled once show() is called.
        Assert.Contains("animator plus1: enabled!\nanimator headshot: enabled!", Do("show"));
        p.headshot.reset();
        plus1.reset();
        Assert.DoesNotContain("enabled!", Do("show"));
    }
}
