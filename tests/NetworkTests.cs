/*
 * Checks the client's title, lobby, room and Test_2 flow against a Server on loopback. Peer stands
 * in as a second room member that sends the room's TCP state records and UDP position records.
 * ServerFixture builds one server for the NetworkTests class and keeps Play paced in real time
 * while it lives. Enter and ToStage chain the screens from the title to a room and then to the
 * stage. Each test then asserts on the rendered Screen text or on what the server recorded, and
 * Dispose resets the static client link for the next test.
 */
using System;
using System.Linq;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using Xunit;
using tuusin = System.tuusin;

/// <summary>A second member, played over TCP and UDP straight to a room of the stand-in server.</summary>
sealed class Peer : IDisposable
{
    readonly TcpClient tcp;
    readonly UdpClient udp = new UdpClient();
    public readonly int No;
    readonly string name;

    public Peer(int port, string name = "Bob")
    {
        this.name = name;
        tcp = new TcpClient("127.0.0.1", port);
        // The server's first TCP message is this member's number, and the UDP records go to the
        // room port plus that number: member 2 of the room at 2010 sends to 2012.
        No = int.Parse(Read());
        udp.Connect("127.0.0.1", port + No);
    }

    string Read()
    {
        var b = new byte[4096];
        // Returns what a single stream read delivers, up to 4096 bytes, decoded as UTF-8.
        return Encoding.UTF8.GetString(b, 0, tcp.GetStream().Read(b, 0, b.Length));
    }

    /// <summary>Sends a lobby state with craft 3 and a stage vote; returns the room's answer.</summary>
    public string Say(int state, int stage = 0)
    {
        // The record holds number, state, name, craft 3, stage vote and address, joined by
        // underscores and ended by a slash.
        tcp.GetStream().Write(Encoding.UTF8.GetBytes($"{No}_{state}_{name}_3_{stage}_127.0.0.1/"));
        return Read();
    }

    public void Udp(string record) => udp.Send(Encoding.UTF8.GetBytes($"{No}_{record}"));

    public void Dispose()
    {
        tcp.Close();
        udp.Close();
    }
}

public sealed class ServerFixture : IDisposable
{
    internal readonly Server server = new Server(IPAddress.Loopback);
    /// <summary>
    /// While pacing is on, Play.Run sleeps about 16 ms per frame, so the tests' waits span real
    /// time while the server's sockets answer.
    /// </summary>
    public ServerFixture() => Play.paced = true;

    public void Dispose()
    {
        server.Stop();
        Play.paced = false;
    }
}

/// <summary>
/// Shares the network collection with NetworkTests, so xUnit never runs the two classes at the same
/// time.
/// </summary>
[Collection("network")]
public class NoServerTests
{
    [Fact]
    public void A_failed_connection_shows_its_message_and_Space_reloads_the_title()
    {
        Play.Start("Title");
        // Opens the IP entry, types the loopback address and closes it again, then leaves the
        // title; the name screen shows the default Player.
        Play.Type("press F1", "set IPINg/IP Text.text 127.0.0.1", "press F1", "press Space");
        Assert.Contains("NameINg/Name: \"Player\"", Play.Screen);
        Play.Type("press Space", "wait 0.1");
        Assert.Contains("Gage1: gauge 3", Play.Screen);
        // The connection attempt fails and SystemText shows it; one more Space and a short wait
        // bring back the title panel without the message.
        Play.Type("press Space");
        Assert.Contains("SystemText: \"サーバーに接続できませんでした", Play.Screen);
        Play.Type("press Space", "wait 0.1");
        Assert.Contains("syokihyouzi", Play.Screen);
        Assert.DoesNotContain("SystemText", Play.Screen);
    }
}

[Collection("network")]
public class NetworkTests : IClassFixture<ServerFixture>, IDisposable
{
    readonly Server server;
    public NetworkTests(ServerFixture f) => server = f.server;

    public void Dispose()
    {
        Play.Type("press Escape");
        tuusin.tuusin.tuusinKill();
        // Gives the server up to five seconds to empty every room; the result of SpinUntil is not
        // checked, so a timeout does not fail the test.
        SpinWait.SpinUntil(() => server.rooms.All(r => r.Count == 0), 5000);
    }

    /// <summary>To the room list, with craft 2.</summary>
    static void Lobby() => Play.Type("press F1", "set IPINg/IP Text.text 127.0.0.1", "press F1", "press Space", "press Space", "wait 0.1", "press RightArrow", "press Space");

    static void Enter()
    {
        Play.Start("Title");
        Lobby();
        // Room index 0 is Room_1, whose port 2010 the peers use, and Until waits until the room
        // lists this client as You:Player.
        Play.Type("call System GameSrat_System.RoomSelect 0");
        Play.Until("You:Player");
    }

    /// <summary>From the room to Test_2 with a second member, who votes stage 3 against stage 2: the lower wins.</summary>
    static Peer ToStage()
    {
        Enter();
        var bob = new Peer(2010);
        // State 1 makes Bob a listed member of the room.
        bob.Say(1);
        // stageSelect_Kaisi decides the members, and after the two-second wait the client votes
        // for stage 2.
        Play.Type("call System GameSrat_System.stageSelect_Kaisi", "wait 2", "call System GameSrat_System.stageSelect_No_IN 2");
        bob.Say(4, 3);
        // The wait needs the player's craft drawn as well as the scene name, because the stage
        // tests read the craft right away.
        Play.Until(() => SceneManagement.Active == "Test_2" && Play.Screen.Contains("Player: at"), "Test_2");
        return bob;
    }

    [Fact]
    public void The_lobby_connects_and_lists_the_rooms()
    {
        Play.Start("Title");
        Lobby();
        Assert.Contains("Content/1/Text: \"Room_1  0人  入室  可能\"", Play.Screen);
        Assert.Contains("Content/4/Text: \"Room_4  0人  入室  可能\"", Play.Screen);
    }

    [Fact]
    public void Entering_a_room_shows_the_members_and_the_start_button()
    {
        Play.Start("Title");
        Lobby();
        Play.Type("call System GameSrat_System.RoomSelect 0");
        Assert.Contains("SystemText: \"Room_1に入室しました\"", Play.Screen);
        Play.Type("press Space");
        Assert.DoesNotContain("roomhyouzi", Play.Screen);
        using var bob = new Peer(2010, "Bobby");
        bob.Say(1);
        // Bob's name reaches the second slot only over the network. The client, which entered
        // first, holds the first slot and the master button.
        Play.Until("Playerhyouzi/2/Text: \"Bobby\"");
        Assert.Contains("Playerhyouzi/1/Text: \"You:Player\"", Play.Screen);
        Assert.Contains("Playerhyouzi/masterBottun", Play.Screen);
    }

    [Fact]
    public void A_full_room_a_decided_room_and_a_closed_room_are_not_entered()
    {
        var full = new Peer[8];
        // Eight peers fill Room_2 (port 2020) before the client looks, so selecting index 1 is
        // refused as full.
        for (int i = 0; i < 8; i++) full[i] = new Peer(2020);
        Play.Start("Title");
        Lobby();
        Play.Type("call System GameSrat_System.RoomSelect 1");
        Assert.Contains("SystemText: \"人数が最大のため接続できませんでした", Play.Screen);
        foreach (var m in full) m.Dispose();
        // Each section kills the client's link before Start reloads the title and the lobby
        // reconnects.
        tuusin.tuusin.tuusinKill();

        Play.Start("Title");
        Lobby();
        using var master = new Peer(2030);
        // State 2 from the only member of Room_3 decides the members, so the client is turned away
        // because the game has started.
        master.Say(2);
        Play.Type("call System GameSrat_System.RoomSelect 2");
        Assert.Contains("SystemText: \"ゲームを開始しているため接続できませんでした", Play.Screen);
        tuusin.tuusin.tuusinKill();

        Play.Start("Title");
        Lobby();
        Assert.Contains("Content/3/Text: \"Room_3  1人  入室  不可\"", Play.Screen);
        Play.Type("call System GameSrat_System.RoomSelect 2");
        // Selecting the closed Room_3 from the list gives no SystemText at all, unlike the full
        // and started rooms above.
        Assert.DoesNotContain("SystemText", Play.Screen);
    }

    [Fact]
    public void The_members_are_decided_the_stage_voted_and_Test_2_loaded()
    {
        Enter();
        using var bob = new Peer(2010);
        Play.Type("call System GameSrat_System.stageSelect_Kaisi");
        Assert.Contains("SystemText2: \"メンバーを決定しました\"", Play.Screen);
        Play.Type("wait 2");
        Assert.Contains("SystemText2: \"ステージを選択してください\"", Play.Screen);
        Play.Type("call System GameSrat_System.stageSelect_No_IN 2", "wait 0.5");
        Assert.Contains("SystemText2: \"ステージ選択を待っています\"", Play.Screen);
        bob.Say(4, 3);
        Play.Until("SystemText2: \"ステージが決まりました\"");
        // Trigger 2 shows that the lower vote won: the client's 2 against Bob's 3.
        Assert.Contains("Starg_Img: trigger 2", Play.Screen);
        // The scene changes to Test_2 3.1 seconds after the stage is decided.
        Play.Type("wait 3.1");
        Assert.Equal("Test_2", SceneManagement.Active);
    }

    [Fact]
    public void Members_decided_by_the_server_start_the_stage_choice_for_the_others()
    {
        // The peer joins first, so the client enters second and gets no master button; the peer's
        // state 2 then decides the members.
        using var first = new Peer(2010);
        Enter();
        Assert.DoesNotContain("masterBottun", Play.Screen);
        first.Say(2);
        Play.Until("SystemText2: \"メンバーを決定しました\"");
        Play.Type("wait 2.1");
        Assert.Contains("SystemText2: \"ステージを選択してください\"", Play.Screen);
    }

    [Fact]
    public void The_stage_puts_the_crafts_moves_fires_and_sends_the_position()
    {
        using var bob = ToStage();
        // Lobby picked craft 2 with one RightArrow, so the player shows model2, and Bob's craft 3
        // shows as model3 on Enemy_2.
        Assert.NotNull(Play.Find("Player/model2"));
        Assert.Contains("Player: at (5, 0, 0)", Play.Screen);
        Assert.NotNull(Play.Find("Enemy_2/model3"));
        Assert.Contains("AudioSy: playing Stage2 (loop)", Play.Screen);
        Play.Type("press UpArrow 30", "wait 0.5");
        Assert.Contains("Player: at (5, 0, 5)", Play.Screen);
        // The server keeps the member's last UDP record, whose first three fields are the
        // position; a z above 4.9 shows that the move arrived.
        Play.Until(() => server.rooms[0].members[0].udp is string u && u.StartsWith("5,0,") && float.Parse(u.Split(',')[2]) > 4.9f, "the position at the server");
        Play.Type("press Alpha1", "press Space", "wait 0.2");
        Assert.NotEqual(Quaternion.identity, Play.Find("Player").transform.rotation);
        Assert.Contains("Tama(Clone): at", Play.Screen);
        // Pacing is lifted so the 600 frames of the ten seconds run without sleeping, and the shot
        // has gone by the end.
        Play.paced = false;
        Play.Run(10);
        Play.paced = true;
        Assert.DoesNotContain("Tama(Clone)", Play.Screen);
    }

    [Fact]
    public void Another_member_moves_fires_and_hides_from_the_relay()
    {
        using var bob = ToStage();
        // The first three fields are x, y and z. As the steps below show, a 1 in the eighth field
        // fires and a 1 in the ninth hides Enemy_2.
        bob.Udp("5,0,8,0,0,0,1,0,0");
        Play.Until("Enemy_2: at (5, 0, 8)");
        Play.Type("press Space", "wait 0.5");
        Assert.DoesNotContain("Tama(Clone)", Play.Screen);
        bob.Udp("5,0,8,0,0,0,1,1,0");
        Play.Until("Tama(Clone)");
        bob.Udp("5,0,8,0,0,0,1,0,1");
        Play.Until(() => !Play.Screen.Contains("Enemy_2"), "Enemy_2 hidden");
        // The last update fires once, however many frames pass before the next.
        bob.Udp("5,0,8,0,0,0,1,1,0");
        Play.Until("Enemy_2: at");
        bob.Dispose();
        Play.Until(() => server.rooms[0].Count == 1, "Bob's leave");
        Play.Type("wait 0.2");
        // Shots are collected as objects over 30 more frames, so an unchanged count means no new
        // Tama appeared after Bob left, although his last record had the fire field set.
        var shots = Host.Objects.Where(g => g.name == "Tama(Clone)").ToHashSet();
        int fired = shots.Count;
        for (int i = 0; i < 30; i++)
        {
            Host.Frame(1 / 60f);
            shots.UnionWith(Host.Objects.Where(g => g.name == "Tama(Clone)"));
        }
        Assert.Equal(fired, shots.Count);
    }

    [Fact]
    public void Hits_and_the_goal_come_from_the_server()
    {
        using var bob = ToStage();
        var pl = Play.Find("Player").GetComponent<player>();
        // Hits are sent only after the server holds this client's position at z 0.
        Play.Until(() => server.rooms[0].members[0].udp?.StartsWith("5,0,0,") == true, "the position at the server");
        server.Command("hit 1 1 1");
        Play.Until(() => pl.HP == 4, "HP 4");
        // Before this hit HP is 4, down from 5. The hit hides the craft and turns off its
        // collider, and 2.1 seconds later the craft is back at the origin with HP 5.
        server.Command("hit 1 1 3");
        Play.Until(() => !Play.Screen.Contains("Player: at"), "the craft hidden");
        Assert.False(pl.GetComponent<BoxCollider>().enabled);
        Play.Type("wait 2.1");
        Assert.Contains("Player: at (0, 0, 0)", Play.Screen);
        Assert.Equal(5, pl.HP);
        server.Command("goal 1 1");
        Play.Until("Text: \"ゴール\"");
        // After the goal, UpArrow no longer moves the craft.
        Play.Type("press UpArrow 10", "wait 0.2");
        Assert.Contains("Player: at (0, 0, 0)", Play.Screen);
    }

    [Fact]
    public void Escape_closes_the_link_in_the_lobby_and_ends_Test_2()
    {
        Enter();
        // Escape in the room takes the client out; in Test_2 it quits the application instead.
        Play.Type("press Escape");
        Play.Until(() => server.rooms[0].Count == 0, "the leave");
        using var bob = ToStage();
        Play.Type("press Escape");
        Assert.True(Host.quit);
    }
}

static class SceneManagement
{
    public static string Active => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
}
