/*
 * Checks that unlocked power-ups and stages are kept in PlayerPrefs and rebuilt on each Boot. They
 * also cover the two reset buttons, unreadable or inconsistent saves, unlocks from the cumulative
 * wave count, and clearing the last stage. Every test ends by requiring that the engine logged no
 * exceptions.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ProgressTests : GameTest
{
    /// <summary>
    /// The expected list text when nothing is unlocked: an empty power-up section, and a stage
    /// section holding only the first stage.
    /// </summary>
    const string NothingUnlocked = "UNLOCKED POWER-UPS\n\n\nUNLOCKED STAGES:\n\n1. INTRO\n";

    /// <summary>
    /// Reads the stage list back from the "StageSaves" key on each access, so it shows what the
    /// game last wrote.
    /// </summary>
    static List<StageData> SavedStages { get { return PlayerPrefsSerializer.Load<List<StageData>>("StageSaves"); } }

    [Fact]
    public void UnlocksSurviveARestartUntilReset()
    {
        Boot();
        // The record is set before the unlocks so the test can show that ResetUnlocks keeps it and
        // ResetEverything clears it.
        PlayerPrefs.SetInt("BestWave", 7);
        Click("UnlockStages");
        Click("UnlockEverything");
        // Rebooting makes the lists come from the saved prefs rather than from the state of the
        // previous session.
        Boot();
        string lists = Text("PowerupPool");
        Assert.StartsWith("UNLOCKED POWER-UPS\n\n1. SHIELD\n2. SMART BOMB\n", lists);
        Assert.Contains("22. NUKE BOMBER\n\nUNLOCKED STAGES:\n\n1. INTRO\n2. MISSION 1\n", lists);
        // The stage list is expected to end at entry 42, which matches stage index 41 in the last
        // test.
        Assert.EndsWith("42. MISSION 40\n", lists);
        Assert.Equal("BEST WAVE: 7\nLONGEST GAME: 0:00", Text("Records"));
        Click("ResetUnlocks");
        Boot();
        Assert.Equal(NothingUnlocked, Text("PowerupPool"));
        Assert.StartsWith("BEST WAVE: 7", Text("Records"));
        Click("ResetEverything");
        Assert.StartsWith("BEST WAVE: 0", Text("Records"));
        // Without the agreement the boot is expected to stop at the agreement scene.
        Boot(agreed: false);
        Assert.Equal("agreement", Scene);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void ShortSavesAreIgnoredAndUnlockedStagesCompleteTheOneBefore()
    {
        // A one-character value is too short to be a save; both lists must fall back to their
        // defaults without throwing.
        PlayerPrefs.SetString("HeliSaves", "x");
        PlayerPrefs.SetString("StageSaves", "x");
        Boot();
        Assert.Equal(NothingUnlocked, Text("PowerupPool"));
        Assert.Equal(0, Engine.ExceptionCount);
        // Stage 2 was unlocked while stage 1 was neither unlocked nor completed.
        PlayerPrefsSerializer.Save("StageSaves", new List<StageData> { new StageData("INTRO", true), new StageData("MISSION 1", false), new StageData("MISSION 2", true) });
        Boot();
        // Only MISSION 2 is saved as unlocked after the first stage, so only MISSION 1 becomes
        // completed. INTRO stays uncompleted because MISSION 1 was not unlocked in the save.
        Assert.Equal(new[] { false, true, false }, SavedStages.Select(s => s.completed));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void WaveCountUnlocksEveryReachedThresholdOnce()
    {
        // Starting one below 20 means that a single survived wave brings the count to 20.
        PlayerPrefs.SetInt("CumulativeWaveCount", 19);
        Boot();
        GeneralManager.Instance.AddItemToPowerupPool("SHIELD");
        StartGame();
        // Each NPC is hit for 9 every quarter second, for at most 40 rounds (10 s), until the log
        // reports the wave survived.
        for (int i = 0; i < 40 && !log.ToString().Contains("Player survived the wave."); i++)
        {
            foreach (NPC npc in Object.FindObjectsOfType<NPC>()) npc.GetComponent<Hitpoints>().GotHit(9, "test");
            Wait(0.25f);
        }
        Assert.Equal(20, PlayerPrefs.GetInt("CumulativeWaveCount"));
        // SHIELD was added by hand, so the three items after it are the ones unlocked by the
        // count.
        Assert.Equal(new[] { "SHIELD", "SMART BOMB", "MISSILES", "SWARM" }, GeneralManager.Instance.powerupPool.Select(p => p.myName));
        Assert.Equal(27, PlayerPrefs.GetInt("NextUnlockWaveIs"));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void ClearingTheFinalStageUnlocksNothingFurther()
    {
        Boot();
        Click("UnlockStages");
        Click("Play");
        Wait(0.5f);
        // StagePrev from the first stage is expected to select the last one, index 41.
        Click("StagePrev");
        Wait(0.1f);
        Click("Next");
        Click("Go");
        Wait(0.5f);
        Game.StageClear();
        Wait(1.5f);
        Assert.Equal(41, PlayerPrefs.GetInt("StageIndex"));
        Assert.Equal(1, PlayerPrefs.GetInt("StageWasCompleted"));
        // No stage follows the last one, so clearing it must not report an unlock.
        Assert.Equal(0, PlayerPrefs.GetInt("StageWasUnlocked"));
        Assert.True(SavedStages[41].completed);
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
