// The start: builds the boot scene and feeds typed commands to the stand-in engine, one a line,
// running a frame after each. See README.md for the commands.
using System;
using System.Globalization;
using System.Linq;
using StandIn;
using TMPro;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Each line is trimmed and split into at most three words, so a third word keeps its inner
    /// spaces. Blank lines and lines starting with # are skipped without running a frame. The loop
    /// ends on Host.QuitRequested, at end of input, or on the quit command.
    /// </summary>
    public static int Main()
    {
        Scenes.Start();
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            if (words[0] == "quit") break;
            Host.Guard(() => Run(words));
            Host.Frame();
        }
        return 0;
    }

    /// <summary>
    /// Throws instead of returning null, so every command that names an object fails with a
    /// readable message rather than acting on nothing.
    /// </summary>
    static GameObject Find(string name) => View.Find(name) ?? throw new ArgumentException($"No object named {name}");

    static void Run(string[] words)
    {
        string arg(int i) => words.Length > i ? words[i] : throw new ArgumentException($"'{words[0]}' needs more words");
        switch (words[0])
        {
            case "wait": Host.Run(float.Parse(arg(1), CultureInfo.InvariantCulture)); break;
            case "show": Console.Write(View.Show(words.Length > 1 ? Find(words[1]) : null)); break;
            case "call": Call(Find(arg(1)), arg(2)); break;
            case "type": Find(arg(1)).GetComponent<TMP_InputField>().text = words.Length > 2 ? words[2] : ""; break;
            case "down": Pointer.Down(Find(arg(1))); break;
            case "up": Pointer.Up(Find(arg(1))); break;
            case "click": Pointer.Click(Find(arg(1))); break;
            case "enter": Pointer.Enter(Find(arg(1))); break;
            case "exit": Pointer.Exit(Find(arg(1))); break;
            case "drag":
                // Because of the three-word split, the second name arrives with anything after it:
                // "drag A B C" gives words [drag, A, B C], and only B is used.
                var names = arg(2).Split(' ');
                Pointer.Drag(Find(arg(1)), Find(names[0]));
                break;
            default: throw new ArgumentException($"Unknown command {words[0]}");
        }
    }

    /// <summary>Calls a public method of a component on the object, as a button or input event does.</summary>
    public static void Call(GameObject target, string methodAndArg)
    {
        var parts = methodAndArg.Split(' ', 2);
        foreach (var component in target.GetComponents<Component>())
        {
            // The first component in GetComponents order wins if it has a public method with that
            // name and the right parameter count. "save 3" needs a method with one parameter, and
            // plain "save" needs one with none.
            var method = component.GetType().GetMethods().FirstOrDefault(m => m.Name == parts[0] && m.GetParameters().Length == parts.Length - 1);
            if (method == null) continue;
            // Every parameter is converted from the same text. With no parameters the Select is
            // empty, so parts[1] is never read.
            var args = method.GetParameters().Select(p => Convert.ChangeType(parts[1], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
            method.Invoke(component, args);
            return;
        }
        throw new ArgumentException($"No public method {parts[0]} on {target.name}");
    }
}
