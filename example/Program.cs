// Runs a scene about 60 frames a second; each line typed on standard input applies from the next
// frame, one line a frame. It ends at the end of input or on Application.Quit.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

Scenes.Register();
Host.Load(args.Length > 0 ? args[0] : "Title");
var lines = new BlockingCollection<string>();
new Thread(() =>
{
    string l;
    while ((l = Console.ReadLine()) != null) lines.Add(l);
    lines.CompleteAdding();
}) { IsBackground = true }.Start();
var clock = Stopwatch.StartNew();
float waitUntil = 0;
for (long frame = 1; !Host.quit; frame++)
{
    if (Time.time >= waitUntil && lines.TryTake(out var line))
    {
        try
        {
            if (line.StartsWith("wait ")) waitUntil = Time.time + float.Parse(line.Substring(5));
            else if (Commands.Do(line) is string o) Console.WriteLine(o);
        }
        catch (Exception e)
        {
            Console.WriteLine(e.GetBaseException().Message);
        }
    }
    if (lines.IsCompleted && Time.time >= waitUntil) break;
    Host.Frame(1 / 60f);
    Thread.Sleep((int)Math.Max(0, frame * 1000 / 60 - clock.ElapsedMilliseconds));
}
