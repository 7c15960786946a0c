// Stand-in for the game's server: the master on TCP 2002, four rooms on TCP 2010..2040 and the UDP
// relay, speaking what GameSrat_System and Game_System say. Not the real server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class Server
{
    readonly IPAddress address;
    internal readonly Room[] rooms;
    readonly UdpClient relay = new UdpClient();
    readonly List<Action> stops = new List<Action>();

    public Server(IPAddress address)
    {
        this.address = address;
        rooms = Enumerable.Range(1, 4).Select(i => new Room(this, i, 2000 + 10 * i)).ToArray();
        Listen(2002, Master);
        stops.Add(relay.Close);
        Loop(Relay);
    }

    /// <summary>Closes the listeners and UDP ports; their threads end.</summary>
    public void Stop() => stops.ForEach(s => s());

    internal static void Loop(ThreadStart body) => new Thread(() =>
    {
        try { body(); }
        catch (SocketException) { }
        catch (IOException) { }
        catch (ObjectDisposedException) { }
    }) { IsBackground = true }.Start();

    internal void Listen(int port, Action<TcpClient> serve)
    {
        var l = new TcpListener(address, port);
        l.Start();
        stops.Add(l.Stop);
        Loop(() => { while (true) { var c = l.AcceptTcpClient(); Loop(() => serve(c)); } });
    }

    internal UdpClient Udp(int port)
    {
        var u = new UdpClient(new IPEndPoint(address, port));
        stops.Add(u.Close);
        return u;
    }

    internal static void Send(NetworkStream s, string message)
    {
        var b = Encoding.UTF8.GetBytes(message);
        s.Write(b, 0, b.Length);
    }

    /// <summary>One message, or null once the other side has closed.</summary>
    internal static string Receive(NetworkStream s)
    {
        var b = new byte[4096];
        int n;
        try { n = s.Read(b, 0, b.Length); }
        catch (IOException) { return null; }
        return n == 0 ? null : Encoding.UTF8.GetString(b, 0, n);
    }

    // The rooms, then the answer to each room index sent.
    void Master(TcpClient c)
    {
        using (c)
        {
            var s = c.GetStream();
            Send(s, string.Join("/", rooms.Select(r => $"{r.Count}_{r.state >= 2}")));
            for (string m; (m = Receive(s)) != null;)
                Send(s, int.TryParse(m, out int i) && i >= 0 && i < rooms.Length
                    ? rooms[i].Answer(((IPEndPoint)c.Client.LocalEndPoint).Address) : "3333");
        }
    }

    // About 30 times a second, each room's records go to every member.
    void Relay()
    {
        while (true)
        {
            foreach (var r in rooms)
            {
                var (data, to) = r.Records();
                var b = Encoding.UTF8.GetBytes(data);
                if (b.Length > 0) foreach (var e in to) relay.Send(b, b.Length, e);
            }
            Thread.Sleep(33);
        }
    }

    /// <summary>Runs a line typed at the server: hit ROOM NO CODE, or goal ROOM NO.</summary>
    public string Command(string line)
    {
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        Member m = null;
        if (w.Length >= 3 && int.TryParse(w[1], out int room) && int.TryParse(w[2], out int no) && room >= 1 && room <= 4 && no >= 1 && no <= 8)
            m = rooms[room - 1].members[no - 1];
        if (m != null && w[0] == "hit" && w.Length == 4 && int.TryParse(w[3], out int code)) m.hit = code;
        else if (m != null && w[0] == "goal") m.goal = 1;
        else return "usage: hit ROOM NO CODE | goal ROOM NO, for a member in the room";
        return line;
    }
}

class Member
{
    public int No, state, stage, hit, goal;
    public string name, craft, udp;
    public IPAddress ip;
}

class Room
{
    readonly int no, port;
    internal int state = 1, stage;
    internal readonly Member[] members = new Member[8];

    public Room(Server server, int no, int port)
    {
        this.no = no;
        this.port = port;
        server.Listen(port, Serve);
        for (int n = 1; n <= 8; n++)
        {
            var u = server.Udp(port + n);
            int slot = n - 1;
            Server.Loop(() =>
            {
                while (true)
                {
                    IPEndPoint ep = null;
                    var d = Encoding.UTF8.GetString(u.Receive(ref ep)).Split('_');
                    lock (this) if (members[slot] != null && d.Length == 2) members[slot].udp = d[1];
                }
            });
        }
    }

    public int Count => members.Count(m => m != null);
    Member[] In => members.Where(m => m != null).ToArray();

    public string Answer(IPAddress ip)
    {
        lock (this) return Count >= 8 ? "1111" : state >= 2 ? "2222" : $"{no}_{Count}_{port}_{ip}";
    }

    void Serve(TcpClient c)
    {
        Member me;
        lock (this)
        {
            int n = Array.IndexOf(members, null);
            if (n < 0) { c.Close(); return; }
            me = members[n] = new Member { No = n + 1, ip = ((IPEndPoint)c.Client.LocalEndPoint).Address };
        }
        Console.WriteLine($"room {no}: player {me.No} joined ({Count} in the room)");
        using (c)
        {
            var s = c.GetStream();
            try
            {
                Server.Send(s, me.No.ToString());
                for (string m; (m = Server.Receive(s)) != null;)
                {
                    Thread.Sleep(33);
                    Server.Send(s, Handle(me, m));
                }
            }
            catch (IOException) { }
        }
        lock (this)
        {
            members[me.No - 1] = null;
            if (Count == 0) { state = 1; stage = 0; }
        }
        Console.WriteLine($"room {no}: player {me.No} left ({Count} in the room)");
    }

    // {No}_{state}_{name}_{craft}_{stage}_{ip}/ in the lobby, {No}_{state} in the stage.
    string Handle(Member me, string message)
    {
        lock (this)
        {
            string reply = "11";
            foreach (var f in message.Split('/', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('_')))
            {
                if (f.Length < 2 || !int.TryParse(f[1], out me.state)) continue;
                bool lobby = f.Length >= 6;
                if (lobby)
                {
                    me.name = f[2];
                    me.craft = f[3];
                    int.TryParse(f[4], out me.stage);
                }
                if (state == 1 && me.No == 1 && me.state == 2) Say(state = 2, "members decided");
                if (state == 2 && In.All(m => m.state == 4))
                {
                    stage = In.GroupBy(m => m.stage).OrderByDescending(g => g.Count()).ThenBy(g => g.Key).First().Key;
                    Say(state = 3, $"stage {stage}");
                }
                reply = lobby
                    ? $"0_{state}_{Count}_{stage}/" + string.Concat(In.Where(m => m.name != null).Select(m => $"{m.No}_{m.state}_{m.name}_{m.craft}/"))
                    : In.All(m => m.state == 6) ? "0/4" : "11";
            }
            return reply;
        }
    }

    void Say(int s, string what) => Console.WriteLine($"room {no}: state {s}, {what}");

    /// <summary>This tick's records, each hit sent once, and where they go: every member's ip at the room port.</summary>
    public (string, IPEndPoint[]) Records()
    {
        lock (this)
        {
            var withData = In.Where(m => m.udp != null).ToArray();
            var data = string.Concat(withData.Select(m => $"{m.No}_{m.udp},{m.hit},{m.goal}/"));
            foreach (var m in withData) m.hit = 0;
            return (data, In.Select(m => new IPEndPoint(m.ip, port)).Distinct().ToArray());
        }
    }
}
