using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test runs the program from its start with a PlayerPrefs file of its own, output captured.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
    readonly TextWriter console = Console.Out;
    protected readonly StringWriter log = new StringWriter();

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", prefs);
        Console.SetOut(log);
        Engine.Reset();
        UnityEngine.Random.InitState(1);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Engine.Reset();
        File.Delete(prefs);
    }

    /// <summary>A restart of the program: a fresh engine reading the same PlayerPrefs file.</summary>
    protected void Boot(bool agreed = true)
    {
        if (agreed) PlayerPrefs.SetInt("AgreementDone", 1);
        Host.Start();
        Wait(0.5f);
    }

    protected static void Wait(float seconds) { Host.Wait(seconds); }

    /// <summary>Runs frames until done holds; fails after the given seconds of them.</summary>
    protected static void WaitUntil(Func<bool> done, float seconds = 15f)
    {
        for (float t = 0f; !done(); t += Engine.Step)
        {
            Assert.True(t < seconds, "timed out");
            Engine.Frame();
        }
    }
    protected static string Scene { get { return SceneManager.GetActiveScene().name; } }
    protected static void Click(string name) { Assert.True(Host.Click(name), "no button " + name); }

    protected static string Text(string name)
    {
        GameObject go = GameObject.Find(name);
        return go == null ? null : go.GetComponent<Text>().text;
    }

    /// <summary>From title through the stage and vehicle menus into a run of the current stage.</summary>
    protected void StartGame(int heli = 0)
    {
        if (Scene != "title") Boot();
        Click("Play");
        Wait(0.5f);
        Click("Next");
        for (int i = 0; i < heli; i++) Click("HeliNext");
        Click("Go");
        Wait(0.5f);
        Assert.Equal("game", Scene);
    }

    protected static GameManager Game { get { return GameManager.Instance; } }
    protected static GameObject Craft { get { return GameObject.Find("PELAAJA"); } }
}
