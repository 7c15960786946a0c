// Stand-in for the game's server: listens on 127.0.0.1 unless an address is given, and takes
// `hit ROOM NO CODE` and `goal ROOM NO` on standard input.
using System;
using System.Net;
using System.Threading;

var address = args.Length > 0 ? IPAddress.Parse(args[0]) : IPAddress.Loopback;
var server = new Server(address);
Console.WriteLine($"game server on {address}: master 2002, rooms 2010 2020 2030 2040");
for (string line; (line = Console.ReadLine()) != null;) Console.WriteLine(server.Command(line));
Thread.Sleep(Timeout.Infinite);
