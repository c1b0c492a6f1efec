/*
 * The start: a console program that does the engine's part for the game on the engine stand-in.
 * It builds the boot scene (Boot), runs its first frame, in which the device check quits on a device
 * that is not listed, then runs the frame loop and reads the player's actions from
 * standard input, one a line, until the input ends or the game quits:
 *   click <object path> <Component>.<Method> [<object path>]   what a UI button's onClick does
 *   tap <x> <y>                                                a touch at that screen point
 *   wait <seconds>                                             lets game time pass
 * It prints the scene loads, Debug.Log lines, the subtitles shown and Application.Quit.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    static string subtitle = "";

    static void Main()
    {
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            Console.WriteLine("scene " + scene.name);
            Boot.BuildScene(scene, mode);
        };
        Boot.Build();
        Frames(1);

        string line;
        while (!StandIn.QuitRequested && (line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                if (words.Length == 2 && words[0] == "wait")
                {
                    Frames((int)Math.Ceiling(float.Parse(words[1]) * 60 - 1e-3));
                }
                else if (words.Length == 3 && words[0] == "tap")
                {
                    StandIn.Pointer(float.Parse(words[1]), float.Parse(words[2]), true);
                    Frames(1);
                    StandIn.Pointer(float.Parse(words[1]), float.Parse(words[2]), false);
                    Frames(1);
                }
                else if (words.Length > 0 && words[0] == "click")
                {
                    Click(line.Substring(line.IndexOf("click") + 5).Trim());
                }
                else if (words.Length > 0)
                {
                    throw new FormatException("expected click, tap or wait");
                }
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException)
            {
                Console.WriteLine($"cannot do \"{line}\": {e.Message}");
            }
        }
        if (StandIn.QuitRequested) Console.WriteLine("Application.Quit");
    }

    static void Frames(int count)
    {
        for (var i = 0; i < count && !StandIn.QuitRequested; i++)
        {
            StandIn.Frame();
            var container = GameObject.Find("SubtitleContainer");
            var text = container == null ? "" : container.GetComponentsInChildren<Text>().Select(t => t.text).FirstOrDefault(t => t != "") ?? "";
            if (text != subtitle && text != "") Console.WriteLine("subtitle " + text);
            subtitle = text;
        }
    }

    /// <summary>Calls a public method of a component, as a UI button's onClick does.</summary>
    static void Click(string command)
    {
        var match = Regex.Match(command, @"^(.+?)\s+(\w+)\.(\w+)(?:\s+(.+))?$");
        if (!match.Success) throw new FormatException("expected <object path> <Component>.<Method> [<object path>]");
        var target = Find(match.Groups[1].Value);
        var component = target.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == match.Groups[2].Value)
            ?? throw new ArgumentException($"{match.Groups[1].Value} has no {match.Groups[2].Value}");
        var method = component.GetType().GetMethod(match.Groups[3].Value, BindingFlags.Public | BindingFlags.Instance)
            ?? throw new ArgumentException($"{match.Groups[2].Value} has no public {match.Groups[3].Value}");
        var args = method.GetParameters().Select(p =>
            p.ParameterType == typeof(GameObject) && match.Groups[4].Success ? Find(match.Groups[4].Value)
            : p.HasDefaultValue ? p.DefaultValue
            : throw new ArgumentException($"{method.Name} needs a {p.ParameterType.Name}")).ToArray();
        try
        {
            method.Invoke(component, args);
        }
        catch (TargetInvocationException e)
        {
            Console.Error.WriteLine(e.InnerException);
        }
    }

    /// <summary>An active object by its path from a top object, such as GameController/Canvas/MenuManager.</summary>
    static GameObject Find(string path)
    {
        var parts = path.Split('/', 2);
        var top = GameObject.Find(parts[0]);
        var found = top == null ? null : parts.Length == 1 ? top.transform : top.transform.Find(parts[1]);
        return found == null ? throw new ArgumentException("no object " + path) : found.gameObject;
    }
}
