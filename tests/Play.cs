using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

// The engine and the client's link are static, as in Unity: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the example's scenes as a user types into it.</summary>
static class Play
{
    static StringWriter log;
    static TextWriter sync;
    /// <summary>Whether frames run in real time, as they must beside a server.</summary>
    public static bool paced;

    public static void Start(string scene)
    {
        log = new StringWriter();
        Console.SetError(sync = TextWriter.Synchronized(log));
        Array.Clear(GameSrat_System.zentai_PlayerName);
        Array.Clear(GameSrat_System.zentai_kitaiNo);
        Host.quit = false;
        Scenes.Register();
        Host.Load(scene);
        Host.Frame(1 / 60f);
    }

    public static string Log
    {
        get { lock (sync) return log.ToString(); }
    }
    public static string Screen => Commands.Screen();
    public static GameObject Find(string path) => Commands.Find(path);

    /// <summary>Each line as typed, a frame after each; returns what the last one printed.</summary>
    public static string Type(params string[] lines)
    {
        string o = null;
        foreach (var l in lines)
        {
            if (l.StartsWith("wait ")) Run(float.Parse(l.Substring(5)));
            else { o = Commands.Do(l); Host.Frame(1 / 60f); }
        }
        return o;
    }

    public static void Run(float seconds)
    {
        for (int i = 0; i < seconds * 60; i++)
        {
            Host.Frame(1 / 60f);
            if (paced) Thread.Sleep(16);
        }
    }

    /// <summary>Runs frames about in real time until the condition holds, for what comes over the network.</summary>
    public static void Until(Func<bool> condition, string what)
    {
        for (var end = DateTime.Now.AddSeconds(15); !condition(); Thread.Sleep(16))
        {
            Assert.True(DateTime.Now < end, $"no {what}:\n{Screen}");
            Host.Frame(1 / 60f);
        }
    }

    public static void Until(string text) => Until(() => Screen.Contains(text), text);
}
