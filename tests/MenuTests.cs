/*
 * Clicks through the title and selection menus and checks what they display and store. It covers
 * the craft choice and its preview mesh, the start-wave limits, stage browsing with wrap-around,
 * locks and unlock hints, leaderboard reporting by sign-in state, and the debug panels for
 * powerups, ads, guns and enemy pools. Results are read back through PlayerPrefs, object lookups
 * and the captured log. OpenSelect boots only when the title scene is not already loaded, so it
 * also works right after a return by Escape.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    void OpenSelect()
    {
        if (Scene != "title") Boot();
        Click("Play");
        Wait(0.5f);
    }

    /// <summary>
    /// Clicks a browse button and then waits 0.1 s before the caller checks the preview.
    /// </summary>
    static void Browse(string button)
    {
        Click(button);
        Wait(0.1f);
    }

    /// <summary>
    /// In the checks below, an alpha of 1 marks an unlocked icon and 0.4 marks a locked one.
    /// </summary>
    static float Alpha(string icon) { return GameObject.Find(icon).GetComponent<Image>().color.a; }

    static int Count(string name) { return Object.FindObjectsOfType<Transform>().Count(t => t.name == name); }

    [Fact]
    public void ChosenCraftIsShownAndFlown()
    {
        OpenSelect();
        Click("Next");
        Assert.Equal("KORSO", Text("HeliName"));
        // Specs are three lines joined by \n. The second craft shows two speed stars and a laser,
        // and its preview replaces the KORSO mesh with the JET mesh. The craft flown then carries
        // JETMesh.
        Assert.Equal("SPEED: ***\nHITPOINTS: 1\nWEAPON: MACHINE GUN", Text("HeliSpecs"));
        Assert.NotNull(GameObject.Find("KORSO mesh"));
        Click("HeliNext");
        Assert.Equal("N/A", Text("HeliName"));
        Assert.Equal("SPEED: **\nHITPOINTS: 1\nWEAPON: LASER", Text("HeliSpecs"));
        Assert.Null(GameObject.Find("KORSO mesh"));
        Assert.NotNull(GameObject.Find("JET mesh"));
        Click("Go");
        Wait(0.5f);
        Assert.Equal("game", Scene);
        Assert.NotNull(Craft.transform.Find("JETMesh"));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void CraftChoiceWrapsAndStartWaveStaysWithin1To30()
    {
        OpenSelect();
        // The start wave is clamped: WavePrev at 1 stays 1, and thirty WaveNext presses stop at
        // 30. The craft list wraps: HeliPrev from the first craft shows JET, and HeliNext from
        // there returns to KORSO.
        Click("WavePrev");
        Assert.Equal("1", Text("StartWave"));
        for (int i = 0; i < 30; i++) Click("WaveNext");
        Assert.Equal("30", Text("StartWave"));
        Click("Next");
        Click("HeliPrev");
        Assert.NotNull(GameObject.Find("JET mesh"));
        Click("HeliNext");
        Assert.Equal("KORSO", Text("HeliName"));
    }

    [Fact]
    public void StageBrowsingPreviewsWrapsAndRefusesLockedStages()
    {
        Boot();
        // As a stage clear that unlocked the next stage leaves it.
        PlayerPrefs.SetInt("StageWasUnlocked", 1);
        GeneralManager.Instance.AddItemToPowerupPool("SHIELD");
        PlayerPrefs.SetInt("CumulativeWaveCount", 2);
        OpenSelect();
        // Two of seven waves toward the next unlock give the slider 2/7 ≈ 0.2857, checked to four
        // decimals. Only the first powerup icon is lit, after SHIELD was added.
        Assert.Equal(2f / 7f, GameObject.Find("UnlockProgress").GetComponent<Slider>().value, 4);
        Assert.Equal(1f, Alpha("PowerupIcon0"));
        Assert.Equal(0.4f, Alpha("PowerupIcon1"));
        Assert.NotNull(GameObject.Find("NewStage"));
        Assert.NotNull(GameObject.Find("STAGE 0(Clone)"));
        // StagePrev from stage 0 wraps to index 41 and replaces the preview clone. Two StageNext
        // presses then land on stage 1, with only one preview clone left.
        Browse("StagePrev");
        Assert.Equal(41, PlayerPrefs.GetInt("StageIndex"));
        Assert.Null(GameObject.Find("STAGE 0(Clone)"));
        Assert.NotNull(GameObject.Find("STAGE 41(Clone)"));
        Browse("StageNext");
        Browse("StageNext");
        Assert.Equal(1, Count("STAGE 1(Clone)") + Count("STAGE 41(Clone)") + Count("STAGE 0(Clone)"));
        Assert.Equal(1, PlayerPrefs.GetInt("StageIndex"));
        Assert.Equal("MISSION 1", Text("StageName"));
        // Stage 1 is locked and its hint says to complete the intro. Next refuses with a log line
        // and does not open the craft menu.
        Assert.Equal("LOCKED\n\nCOMPLETE INTRO", Text("UnlockInfo"));
        Assert.Equal(1f, Alpha("StageIcon0"));
        Assert.Equal(0.4f, Alpha("StageIcon1"));
        // The selector sits on the icon of the stage currently shown.
        Assert.Equal(GameObject.Find("StageIcon1").transform.position, GameObject.Find("StageSelector").transform.position);
        Click("Next");
        Assert.Contains("Stage 1 locked.", log.ToString());
        Assert.Null(GameObject.Find("HeliMenu"));
        // The NewStage notice is gone within 3 s and does not come back when the menu is opened
        // again.
        Wait(3f);
        Assert.Null(GameObject.Find("NewStage"));
        Host.Execute("press Escape");
        Wait(0.2f);
        OpenSelect();
        Assert.Null(GameObject.Find("NewStage"));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void UnlockHintOnlyForLockedStagesUpTo20()
    {
        Boot();
        PlayerPrefs.SetInt("StageIndex", 20);
        OpenSelect();
        // Stage 20's hint names mission 19, and the next stage gets an empty hint. After
        // UnlockStages, the stage one back from the stored index is named HELI 100 and has no hint
        // either.
        Assert.Equal("LOCKED\n\nCOMPLETE MISSION 19", Text("UnlockInfo"));
        Browse("StageNext");
        Assert.Equal(string.Empty, Text("UnlockInfo"));
        Host.Execute("press Escape");
        Wait(0.2f);
        Click("UnlockStages");
        OpenSelect();
        Browse("StagePrev");
        Assert.Equal("HELI 100", Text("StageName"));
        Assert.Equal(string.Empty, Text("UnlockInfo"));
    }

    [Fact]
    public void LeaderboardGetsTheWaveCountOnlyWhileSignedIn()
    {
        // The wave count is set before boot, so the signed-in leaderboard call reports 12. After
        // SignOut, leaving the select menu tries to send 12 and logs that it was not sent. SignIn
        // then logs a second "signed in" line, two in total.
        PlayerPrefs.SetInt("CumulativeWaveCount", 12);
        Boot();
        Click("Leaderboards");
        Assert.Contains("GPManager: leaderboards (1)\nGPManager: LEADERBOARD_ID_PLACEHOLDER: 12", log.ToString());
        Click("SignOut");
        OpenSelect();
        Host.Execute("press Escape");
        Wait(0.2f);
        Assert.Contains("GPManager: not signed in, score 12 for LEADERBOARD_ID_PLACEHOLDER not sent", log.ToString());
        Click("SignIn");
        Assert.Equal(2, Regex.Matches(log.ToString(), "GPManager: signed in").Count);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void DebugPanelStartsTheNextRunWithTheChosenPowerup()
    {
        Boot();
        // The debug powerup readout shows position/total and the name, and Prev from 1 wraps to 24
        // of 24.
        Assert.Equal("1/24\nSHIELD", Text("DebugPowerup"));
        Click("PowerupPrev");
        Assert.Equal("24/24\nNUKE BOMBER", Text("DebugPowerup"));
        Click("PowerupPlay");
        Assert.Equal("NUKE BOMBER voice", GameObject.Find("Voice").GetComponent<AudioSource>().clip.name);
        Click("UnlockEverything");
        // After two StartItem presses the readout shows SUPER SHIELD, and the next run starts
        // holding it as ready.
        Click("StartItem");
        Click("StartItem");
        Assert.Equal("START WITH\nSUPER SHIELD", Text("StartItemText"));
        Click("UnlockStages");
        OpenSelect();
        Browse("StageNext");
        Click("Next");
        Click("Go");
        Wait(0.5f);
        Assert.Equal("game", Scene);
        Assert.Equal(1, PlayerPrefs.GetInt("StageIndex"));
        Assert.Equal("SUPER SHIELD\nREADY", Text("CurrentPowerup"));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void DebugAdCloserGunAndEnemyPoolRunByFrames()
    {
        Boot();
        Engine.Build(() =>
        {
            // The button's click runs CloseAd on the ad scene. Within 0.3 s the game scene must be
            // loaded, with both the close and a reward logged.
            DebugMainosScene ad = new GameObject("AdScene").AddComponent<DebugMainosScene>();
            new GameObject("CloseAd").AddComponent<Button>().onClick.AddListener(ad.CloseAd);
        });
        Click("CloseAd");
        Wait(0.3f);
        Assert.Equal("game", Scene);
        Assert.Contains("Close ad", log.ToString());
        Assert.Contains("MainosManager: rewarded", log.ToString());

        Engine.Build(() =>
        {
            GameObject shot = new GameObject("Shot");
            shot.SetActive(false);
            // The same inactive Shot template fills both bullet slots. The gun must fire three
            // shots in the first second, three more within 0.4 s after key 2, and one more after
            // key 9, while the enemy pool keeps one enemy alive.
            new GameObject("DebugGun").AddComponent<DebugPlayerGun>().bulletPrefabs = new[] { shot, shot };
            new GameObject("Dummy").layer = 9;
            new GameObject("EnemyPool").AddComponent<DebugEnemyPool>();
        });
        Wait(1f);
        Assert.Equal(3, Count("Shot(Clone)"));
        Assert.Equal(1, Game.getAliveEnemyCount());
        Host.Execute("press 2");
        Wait(0.4f);
        Assert.Equal(6, Count("Shot(Clone)"));
        Host.Execute("press 9");
        Wait(0.4f);
        Assert.Equal(7, Count("Shot(Clone)"));
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
