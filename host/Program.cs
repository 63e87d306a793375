// The program's start: does the engine's part for the game's scripts. Loads the first scene, then
// reads commands (one a line) and runs 60 frames a second of game time, as fast as it can.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    const string Usage = "commands: wait S | hold KEY S [X Y] | press KEY | tap [X Y] | touch S X Y [X Y] | click NAME | focus on|off | show | quit";

    /// <summary>A fresh engine with the host's scenes, in the first scene.</summary>
    public static void Start()
    {
        // Reset comes first, and Install must hook scene loading before LoadFirstScene, because
        // each scene's objects are built in code only when the load event fires; otherwise the
        // boot scene would open empty.
        Engine.Reset();
        Scenes.Install();
        Engine.LoadFirstScene("boot");
    }

    public static void Wait(float seconds)
    {
        // Frames are the rounded ratio of seconds to Engine.Step, with at least one: if the step
        // is 1/60 s, "wait 0.5" runs 30 frames, and "wait 0" or "wait 0.001" still runs 1.
        int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / Engine.Step));
        // Stops early once a script asks to quit, so a long wait does not keep stepping a game
        // that is ending.
        for (int i = 0; i < frames && !Engine.QuitRequested; i++) Engine.Frame();
    }

    static Vector3 Point(string[] args, int at)
    {
        // Needs both X and Y after the index; a lone X with no Y falls back to the screen's
        // centre, just as no coordinates do.
        if (args.Length > at + 1) return new Vector3(Number(args[at]), Number(args[at + 1]), 0f);
        return new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
    }

    /// <summary>
    /// Invariant culture keeps "0.5" readable whatever the machine's locale; text that is not a
    /// number throws a FormatException, which Execute catches.
    /// </summary>
    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>Runs one command line; false once the program should end.</summary>
    public static bool Execute(string line)
    {
        // A null separator splits on any whitespace, and RemoveEmptyEntries drops the gaps, so
        // "hold  W   2" gives three arguments.
        string[] args = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        // A blank line runs no frame and keeps the program going.
        if (args.Length == 0) return true;
        try
        {
            switch (args[0])
            {
                case "wait":
                    Wait(Number(args[1]));
                    break;
                case "hold":
                    Hold(args);
                    break;
                case "press":
                    // The key is down for one frame and up for the next, so scripts see both a
                    // press and a release.
                    KeyCode key = Input.KeyFromName(args[1]);
                    Input.SetKey(key, true);
                    Engine.Frame();
                    Input.SetKey(key, false);
                    Engine.Frame();
                    break;
                case "tap":
                    // Mouse button 0 goes down and up at one point over two frames; without X and
                    // Y it lands at the screen's centre.
                    Vector3 at = Point(args, 1);
                    Input.SetMouse(0, true, at);
                    Engine.Frame();
                    Input.SetMouse(0, false, at);
                    Engine.Frame();
                    break;
                case "touch":
                    // Each finger takes an X and a Y after the duration: "touch 1 100 200 300 400"
                    // has six arguments, (6 - 2) / 2 = 2 fingers; a leftover odd number is
                    // dropped, and "touch 1" holds no fingers.
                    Vector2[] fingers = new Vector2[(args.Length - 2) / 2];
                    for (int i = 0; i < fingers.Length; i++) fingers[i] = Point(args, 2 + i * 2);
                    Input.SetTouches(fingers);
                    // Fingers stay down for the whole wait, then are lifted with an empty list,
                    // and one more frame lets scripts see the lift.
                    Wait(Number(args[1]));
                    Input.SetTouches();
                    Engine.Frame();
                    break;
                case "click":
                    // "click" plus one whitespace character is six characters, so Substring(6)
                    // keeps everything after it, inner spaces included: "click  Play  Now" names
                    // "Play  Now".
                    Click(args.Length > 1 ? line.Trim().Substring(6).Trim() : string.Empty);
                    break;
                case "focus":
                    // Any word other than "on" turns focus off.
                    Engine.SetFocus(args[1] == "on");
                    Engine.Frame();
                    break;
                case "show":
                    // Write, not WriteLine: every line of Show already ends in a newline.
                    Console.Write(Show());
                    break;
                case "quit":
                    // Quit ends at once, with no frame.
                    return false;
                default:
                    Console.WriteLine(Usage);
                    break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
            // Missing arguments index past the array and unreadable numbers fail to parse; both
            // are reported with the usage text, and the loop goes on.
            Console.WriteLine("Host: could not read \"" + line.Trim() + "\". " + Usage);
        }
        // A script can end the program too: once it requests a quit, any command returns false.
        return !Engine.QuitRequested;
    }

    static void Hold(string[] args)
    {
        KeyCode key = Input.KeyFromName(args[1]);
        // Mouse0 is held as a mouse button at a point, "hold Mouse0 2 100 200", with X and Y after
        // the duration; any other key is held as a key.
        if (key == KeyCode.Mouse0)
        {
            Vector3 at = Point(args, 3);
            Input.SetMouse(0, true, at);
            Wait(Number(args[2]));
            Input.SetMouse(0, false, at);
        }
        else
        {
            Input.SetKey(key, true);
            Wait(Number(args[2]));
            Input.SetKey(key, false);
        }
        // One frame after the release, so scripts see the key or button go up.
        Engine.Frame();
    }

    /// <summary>Clicks the active, enabled button on the object of that name, as a player's tap would.</summary>
    public static bool Click(string name)
    {
        // The first active, interactable match wins if several objects share the name.
        foreach (Button b in UnityEngine.Object.FindObjectsOfType<Button>())
        {
            if (b.gameObject.name == name && b.enabled && b.interactable)
            {
                // The click listeners are called directly, with no pointer position, then one
                // frame runs so their effects show.
                b.onClick.Invoke();
                Engine.Frame();
                return true;
            }
        }
        Console.WriteLine("Host: no button \"" + name + "\" to click here");
        return false;
    }

    /// <summary>What the screen shows: the scene, the visible texts, the buttons and the craft.</summary>
    public static string Show()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("scene: " + SceneManager.GetActiveScene().name);
        foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            // Newlines become " / " so that each text stays on one output line.
            if (t.enabled && !string.IsNullOrEmpty(t.text)) sb.AppendLine(t.gameObject.name + ": " + t.text.Replace("\n", " / "));
        }
        List<string> buttons = new List<string>();
        foreach (Button b in UnityEngine.Object.FindObjectsOfType<Button>())
        {
            if (b.enabled && b.interactable) buttons.Add(b.gameObject.name);
        }
        if (buttons.Count > 0) sb.AppendLine("buttons: " + string.Join(", ", buttons));
        // The craft is found by the object name PELAAJA; its position and the hp in its Hitpoints
        // make up the last line.
        GameObject craft = GameObject.Find("PELAAJA");
        if (craft != null)
        {
            sb.AppendLine("craft: position " + craft.transform.position + " hp " + craft.GetComponent<Hitpoints>().hp);
        }
        return sb.ToString();
    }
}

public static class Program
{
    public static int Main(string[] args)
    {
        Host.Start();
        string line;
        // The loop ends at end of input, on the quit command, or when a script has requested a
        // quit.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (!Host.Execute(line)) break;
        }
        return 0;
    }
}
