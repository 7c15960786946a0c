// The typed commands of the example: press, set, call and screen (wait is the loop's).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Commands
{
    /// <summary>Runs one typed line and returns what it prints.</summary>
    public static string Do(string line)
    {
        // At most four words, so the last one keeps its spaces: "set A T.text hi there" gives w[3]
        // as "hi there".
        var w = line.Trim().Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
        // A blank line gives no words, so this is null and falls to the usage text.
        switch (w.FirstOrDefault())
        {
            case "press":
                // FRAMES defaults to 1; an unknown key name throws, and the main loop prints the
                // message.
                Host.Press(Enum.Parse<KeyCode>(w[1]), w.Length > 2 ? int.Parse(w[2]) : 1);
                return null;
            case "set":
                var (c, field) = Member(w[1], w[2]);
                Host.Set(c, field, w[3]);
                return null;
            case "call":
                var (k, method) = Member(w[1], w[2]);
                var mi = k.GetType().GetMethod(method);
                // Every parameter gets the same ARG converted to its type, or null when no ARG is
                // typed: "call P C.M 3" on M(int) passes 3.
                var args = mi.GetParameters().Select(p => Host.Convert(w.Length > 3 ? w[3] : null, p.ParameterType)).ToArray();
                var ret = mi.Invoke(k, args);
                // A void method prints nothing, while a null result prints "null".
                return mi.ReturnType == typeof(void) ? null : ret?.ToString() ?? "null";
            case "screen":
                return Screen();
            default:
                return "commands: press KEY [FRAMES], wait SECONDS, set PATH COMPONENT.FIELD VALUE, call PATH COMPONENT.METHOD [ARG], screen";
        }
    }

    static (Component, string) Member(string path, string member)
    {
        var m = member.Split('.');
        // Takes the first component whose type name is the part before the dot; a member with no
        // dot throws.
        return (Host.Components(Find(path)).First(c => c.GetType().Name == m[0]), m[1]);
    }

    /// <summary>An object by its path of names from the scene's root, active or not.</summary>
    public static GameObject Find(string path)
    {
        var n = path.Split('/');
        // The first name must be an object with no parent, active or not, and each later name a
        // direct child; a missing name throws.
        var t = Host.Objects.First(g => g.transform.parent == null && g.name == n[0]).transform;
        foreach (var s in n.Skip(1)) t = t.Find(s);
        return t.gameObject;
    }

    static string Path(Transform t) => t.parent == null ? t.gameObject.name : Path(t.parent) + "/" + t.gameObject.name;

    /// <summary>A line for each active object that shows something.</summary>
    public static string Screen() => string.Join("\n", Host.Objects.Where(g => g.activeInHierarchy).Select(g =>
    {
        // Components that show nothing give null and are dropped, and an object left with none
        // drops out below.
        var s = Host.Components(g).Select(c => c switch
        {
            Text t => $"\"{t.text?.Replace("\n", "\\n")}\"",
            Gage a => $"gauge {new[] { a.i1, a.i2, a.i3 }.Count(i => i.activeSelf)}",
            Image i => $"fill {i.fillAmount:0.###}",
            Slider l => $"value {l.value:0.##}",
            AudioSource a when a.isPlaying => $"playing {a.clip?.name}{(a.loop ? " (loop)" : "")}",
            Animator a when a.trigger != null => $"trigger {a.trigger}",
            MeshRenderer r when r.enabled => $"at {g.transform.position} rot {g.transform.rotation}",
            _ => null
        }).Where(x => x != null).ToArray();
        return s.Length == 0 ? null : Path(g.transform) + ": " + string.Join("; ", s);
    }).Where(x => x != null));
}
