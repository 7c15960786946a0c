/*
 * Runs the Test scene through Play and checks its prototype parts by the positions, log lines and
 * screen text they leave. Each test starts the scene afresh.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class PrototypeTests
{
    static Vector3 At(string path) => Play.Find(path).transform.position;

    [Fact]
    public void Items_are_listed_at_start_and_found_by_name()
    {
        Play.Start("Test");
        foreach (var t in new[] { "HPrecovery: ", "SpeedUp: ", "Invincibility: ", "DefenseUP: " }) Assert.Contains(t, Play.Log);
        Assert.Equal("SpeedUp (Item)", Play.Type("call ItemManager ItemManager.GetItem SpeedUp"));
        Assert.Equal("null", Play.Type("call ItemManager ItemManager.GetItem Sword"));
    }

    [Fact]
    public void A_box_gives_a_random_item_on_touch_and_goes()
    {
        Play.Start("Test");
        // The log ends with a newline, so its last split piece is empty, and index listed − 1 is
        // where the next logged line lands; after the touch that line names the item given.
        int listed = Play.Log.Split('\n').Length;
        Play.Type("press UpArrow 25", "wait 0.5");
        Assert.DoesNotContain("GetItem1", Play.Screen);
        Assert.Contains("GetItem2", Play.Screen);
        Assert.Matches(": ", Play.Log.Split('\n')[listed - 1]);
    }

    [Fact]
    public void SpeedUp_moves_five_times_as_far_for_10_seconds()
    {
        Play.Start("Test");
        Play.Type("call Player_controller Player_controller.Damage 1", "press UpArrow");
        // Damage 1 on Player_controller starts SpeedUp, and one UpArrow frame then moves z by 0.5.
        Assert.Equal(0.5f, At("Player_controller").z, 3);
        Play.Type("wait 10", "press UpArrow");
        // After 10 seconds the boost has ended, and the next frame adds only 0.1, a fifth of the
        // boosted step.
        Assert.Equal(0.6f, At("Player_controller").z, 3);
    }

    [Fact]
    public void Test_player_moves_dies_on_D_respawns_and_touches_DamageTest()
    {
        Play.Start("Test");
        Play.Type("set otamesiPlayer otamesiPlayer.vhit 3", "press RightArrow 25", "wait 0.5");
        Assert.Equal(7.5f, At("otamesiPlayer").x, 3);
        // At least one log line is a single digit from 0 to 3.
        Assert.Matches(new Regex("^[0-3]$", RegexOptions.Multiline), Play.Log);
        Play.Type("press D");
        // D kills the test player: it disappears from the screen and its collider turns off until
        // it respawns at (3, 0.5, 0).
        Assert.DoesNotContain("otamesiPlayer", Play.Screen);
        Assert.False(Play.Find("otamesiPlayer").GetComponent<BoxCollider>().enabled);
        Play.Type("wait 5");
        Assert.Contains("otamesiPlayer: at (3, 0.5, 0)", Play.Screen);
        // Falling at 20 units a second, it is back at the respawn point within 6 seconds.
        Play.Find("otamesiPlayer").GetComponent<Rigidbody>().velocity = new Vector3(0, -20, 0);
        Play.Type("wait 6");
        Assert.Contains("otamesiPlayer: at (3, 0.5, 0)", Play.Screen);
    }

    [Fact]
    public void AutoMove_goes_toward_the_origin_after_D()
    {
        Play.Start("Test");
        Play.Type("press D", "wait 0.1");
        // The expected distance assumes AutoMove starts at (20, 0, 10) and closes 0.4 units a
        // frame: six frames give 22.36 − 2.4 ≈ 19.96.
        Assert.Equal(new Vector3(20, 0, 10).magnitude - 6 * 0.4f, At("AutoMove").magnitude, 2);
        Play.Type("wait 2");
        Assert.Contains("AutoMove: at (0, 0, 0)", Play.Screen);
    }

    [Fact]
    public void A_kill_scores_with_the_multiplier_which_decays_and_a_goal_adds_by_rank()
    {
        Play.Start("Test");
        Play.Type("set Scote Scote.Kill true", "wait 0.1");
        // One kill scores 10 × 1.2 = 12, and the slider starts its decay just under 10.
        Assert.Contains("Scote/Score: \"スコア 12\"", Play.Screen);
        Assert.Contains("Scote/Bairitu: \"倍率 ×1.2\"", Play.Screen);
        Assert.InRange(Play.Find("Scote/Slider").GetComponent<UnityEngine.UI.Slider>().value, 9.8f, 9.99f);
        Play.Type("wait 10");
        Assert.Contains("Scote/Bairitu: \"倍率 ×0\"", Play.Screen);
        // A goal at rank 1 adds 8, taking the score from 12 to 20.
        Play.Type("set Scote Scote.Rank 1", "set Scote Scote.Gool true", "wait 0.1");
        Assert.Contains("Scote/Score: \"スコア 20\"", Play.Screen);
    }

    [Fact]
    public void The_kill_multiplier_stops_at_2()
    {
        Play.Start("Test");
        for (int i = 0; i < 6; i++) Play.Type("set Scote Scote.Kill true");
        Play.Type("wait 0.1");
        // Six kills of 10 at 1.2, 1.4, 1.6, 1.8, 2 and 2 give 12 + 14 + 16 + 18 + 20 + 20 = 100.
        Assert.Contains("Scote/Score: \"スコア 100\"", Play.Screen);
        Assert.Contains("Scote/Bairitu: \"倍率 ×2\"", Play.Screen);
    }

    [Fact]
    public void Each_hit_drains_10_of_the_health_bar()
    {
        Play.Start("Test");
        Play.Type("set UISy UISy.Hit true", "wait 0.1");
        // 0.967 is 290/300 rounded, one hit of 10 off a bar of 300.
        Assert.Contains("UISy/Image: fill 0.967", Play.Screen);
    }
}
