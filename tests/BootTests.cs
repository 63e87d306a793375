/*
 * Drives the game from boot through its menus with clicks, key presses and timed waits, and checks
 * the scene reached, the PlayerPrefs keys written, the log text and the screen size. Each test
 * first writes the PlayerPrefs keys that decide where a boot lands, then boots and follows the
 * scene changes. BootWith packs the three deciding counters into one call and returns the scene a
 * boot ends in. Most scene changes need a short Wait before the next check, because each one
 * passes through the blank scene first.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void FirstBootGoesToAgreementThenTitle()
    {
        // Both stage keys are set before a first boot so that the test can check the boot removes
        // them.
        PlayerPrefs.SetInt("StageWasUnlocked", 1);
        PlayerPrefs.SetInt("StageWasCompleted", 1);
        Boot(agreed: false);
        Assert.Equal("agreement", Scene);
        Assert.Equal(720, Screen.width);
        Assert.Equal(1280, Screen.height);
        Assert.False(PlayerPrefsX.GetBool("VideoFX"));
        // The log gives 1280 before 720, although the screen itself is 720 wide and 1280 tall.
        Assert.Contains("RESO: 1280 : 720", log.ToString());
        Assert.Equal(1, PlayerPrefs.GetInt("BootCount"));
        Assert.False(PlayerPrefs.HasKey("StageWasUnlocked") || PlayerPrefs.HasKey("StageWasCompleted"));
        Click("Accept");
        // Accepting goes to blank at once; the 0.2 s wait lets blank move on to title.
        Assert.Equal("blank", Scene);
        Wait(0.2f);
        Assert.Equal("title", Scene);
        Assert.Equal(1, PlayerPrefs.GetInt("AgreementDone"));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void OnlyScreensAboveMaxAreScaledKeepingTheirRatio()
    {
        PlayerPrefs.SetInt("AgreementDone", 1);
        Host.Start();
        // 2560x1440 is above the maximum, so it is halved to 1280x720, which keeps the 16:9 ratio.
        Screen.SetResolution(2560, 1440, true);
        Wait(0.5f);
        Assert.Equal("1280x720", PlayerPrefs.GetString("CurrentResolution"));
        // A 1280x800 screen is not above the maximum and keeps its 800 height, and this second
        // start adds no RESO line to the log.
        Host.Start();
        Screen.SetResolution(1280, 800, true);
        Wait(0.5f);
        Assert.Equal(800, Screen.height);
        Assert.Single(Regex.Matches(log.ToString(), "RESO:"));
    }

    string BootWith(int bootCount, int ratingDone, int agreementDone)
    {
        PlayerPrefs.SetInt("BootCount", bootCount);
        PlayerPrefs.SetInt("RatingDone", ratingDone);
        PlayerPrefs.SetInt("AgreementDone", agreementDone);
        Boot(agreed: false);
        return Scene;
    }

    [Fact]
    public void BootGoesToAgreementUntilAcceptedAndToRateOnTheFifthBoot()
    {
        // Traced: BootCount 3 gives title; 4 gives rate and becomes 5; RatingDone 1 skips rate;
        // AgreementDone 0 wins over everything; 998 and 999 give title, and 999 is not counted
        // further.
        Assert.Equal("title", BootWith(3, 0, 1));
        Assert.Equal("rate", BootWith(4, 0, 1));
        Assert.Equal(5, PlayerPrefs.GetInt("BootCount"));
        Assert.Equal("title", BootWith(4, 1, 1));
        Assert.Equal("agreement", BootWith(4, 0, 0));
        Assert.Equal("title", BootWith(998, 0, 1));
        Assert.Equal("title", BootWith(999, 0, 1));
        Assert.Equal(999, PlayerPrefs.GetInt("BootCount"));
    }

    [Fact]
    public void EverySceneChangePassesBlankWhichFallsBackToTitle()
    {
        Boot();
        List<string> loaded = new List<string>();
        SceneManager.sceneLoaded += (scene, mode) => loaded.Add(scene.name);
        // A slowed time scale before leaving title lets the test check that the scene change puts
        // it back to 1.
        Time.timeScale = 0.5f;
        Click("Play");
        Wait(0.2f);
        Assert.Equal(1f, Time.timeScale);
        Escape();
        Click("Play");
        // Deleting NextLevel during the blank wait leaves blank nowhere to go, so it falls back to
        // title, as the last pair in the expected list shows.
        PlayerPrefs.DeleteKey("NextLevel");
        Wait(0.2f);
        Assert.Equal(new[] { "blank", "select", "blank", "title", "blank", "title" }, loaded);
    }

    [Fact]
    public void RatePanelsStoreTheChoiceOnce()
    {
        PlayerPrefs.SetInt("BootCount", 4);
        Boot();
        Assert.Equal("rate", Scene);
        Button rate = GameObject.Find("Rate").GetComponent<Button>();
        // A double tap lands both clicks before the scene changes.
        rate.onClick.Invoke();
        rate.onClick.Invoke();
        Wait(0.2f);
        Assert.Equal("title", Scene);
        // Two clicks still open the store only once, and BootCount 999 is one of the counts that,
        // per the boot test above, leads to title.
        Assert.Single(Regex.Matches(log.ToString(), "OpenURL: market://details"));
        Assert.Equal(999, PlayerPrefs.GetInt("BootCount"));
        Assert.Equal(1, PlayerPrefs.GetInt("RatingDone"));

        // RatingDone -1 still shows rate at count 4; NotNow then sets both counters back to 0.
        Assert.Equal("rate", BootWith(4, -1, 1));
        Click("NotNow");
        Wait(0.2f);
        Assert.Equal("title", Scene);
        Assert.Equal(0, PlayerPrefs.GetInt("BootCount"));
        Assert.Equal(0, PlayerPrefs.GetInt("RatingDone"));

        // With the agreement undone, the boot stops at agreement, and its Quit asks the engine to
        // quit.
        PlayerPrefs.DeleteKey("AgreementDone");
        Boot(agreed: false);
        Click("Quit");
        Assert.True(Engine.QuitRequested);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    static void Escape()
    {
        // The 0.2 s wait gives any scene change started by Escape time to finish.
        Host.Execute("press Escape");
        Wait(0.2f);
    }

    [Fact]
    public void EscapeStepsBackThroughTheMenusAndExitAsksFirst()
    {
        Boot();
        Escape();
        Assert.Equal("exit", Scene);
        Click("Cancel");
        Wait(0.2f);
        Click("Play");
        Wait(0.5f);
        Click("Next");
        // Escape from vehicle select logs the cancel line and goes back to the stages menu; a
        // second Escape goes back to title.
        Escape();
        Assert.Contains("cancel was pressed to go back from Vehicle Select", log.ToString());
        Assert.NotNull(GameObject.Find("StagesMenu"));
        Escape();
        Assert.Equal("title", Scene);
        StartGame();
        // In a game, Escape opens the pause menu and stops time, and pressing it again closes the
        // menu.
        Escape();
        Assert.True(Game.pauseMenu.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Escape();
        Assert.False(Game.pauseMenu.activeSelf);

        Boot();
        Escape();
        Click("Quit");
        Assert.True(Engine.QuitRequested);
        // Quitting after a plain boot leaves CancelAutomaticLogin unset; after SignOut the same
        // quit stores 1.
        Assert.False(PlayerPrefs.HasKey("CancelAutomaticLogin"));
        Boot();
        Click("SignOut");
        Escape();
        Click("Quit");
        Assert.True(Engine.QuitRequested);
        Assert.Equal(1, PlayerPrefs.GetInt("CancelAutomaticLogin"));
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
