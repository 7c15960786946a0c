/*
 * Checks the title scene's panel and music, the F1 IP entry, and the craft ring's turning,
 * wrapping and locking, through the screen text and Modelselct.KitaiNO.
 */
using UnityEngine;
using Xunit;

public class TitleTests
{
    [Fact]
    public void Title_shows_its_panel_and_loops_the_BGM()
    {
        Play.Start("Title");
        Assert.Contains("syokihyouzi: \"", Play.Screen);
        Assert.Contains("AudioSystem: playing TitleBGM (loop)", Play.Screen);
    }

    [Fact]
    public void F1_toggles_the_IP_entry()
    {
        Play.Start("Title");
        Play.Type("press F1");
        Assert.Contains("IPINg/IP: \"\"", Play.Screen);
        Assert.DoesNotContain("syokihyouzi", Play.Screen);
        Play.Type("press F1");
        Assert.DoesNotContain("IPINg", Play.Screen);
        Assert.Contains("syokihyouzi", Play.Screen);
    }

    [Fact]
    public void Craft_choice_turns_the_ring_shows_the_gauges_and_locks()
    {
        Play.Start("Title");
        // Two Spaces reach the craft choice with Kitai1 in front at (0, 5, -20).
        Play.Type("press Space", "press Space", "wait 0.1");
        Assert.Contains("kitaiINg/Kitai1(Clone): at (0, 5, -20)", Play.Screen);
        var turn = Play.Find("kitaiINg/Kitai3(Clone)").transform.rotation;
        // RightArrow turns the ring, brings Kitai2 to the front and shows its gauges 1, 3 and 2.
        Play.Type("press RightArrow");
        Assert.NotEqual(turn, Play.Find("kitaiINg/Kitai3(Clone)").transform.rotation);
        Assert.Contains("kitaiINg/Kitai2(Clone): at (0, 5, -20)", Play.Screen);
        Assert.Contains("Gage1: gauge 1", Play.Screen);
        Assert.Contains("Gage2: gauge 3", Play.Screen);
        Assert.Contains("Gage3: gauge 2", Play.Screen);
        // Two LeftArrows from craft 2 wrap past 1 to 4.
        Play.Type("press LeftArrow", "press LeftArrow");
        Assert.Equal("4", Play.Type("call kitaiINg Modelselct.KitaiNO"));
        Assert.Contains("kitaiINg/Kitai4(Clone): at (0, 5, -20)", Play.Screen);
        // Z locks the choice, so the arrows leave it at 4; after Escape unlocks it, RightArrow
        // from 4 wraps to 1.
        Play.Type("press Z", "press RightArrow", "press LeftArrow");
        Assert.Equal("4", Play.Type("call kitaiINg Modelselct.KitaiNO"));
        Play.Type("press Escape", "press RightArrow");
        Assert.Equal("1", Play.Type("call kitaiINg Modelselct.KitaiNO"));
        Assert.Contains("kitaiINg/Kitai1(Clone): at (0, 5, -20)", Play.Screen);
    }
}
