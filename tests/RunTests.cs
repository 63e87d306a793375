/*
 * Plays whole runs through the menus to check game over, stage clear, continue, retry and the
 * choice of start wave. Go, StartAtWave, Die, Fight and Reloaded build on each other. StartAtWave
 * boots and opens the stage menu. Go picks the wave and enters the run, Fight clears enemies, Die
 * ends the run, and Reloaded follows a game-over button back into play. The tests expect the first
 * stage to have three waves.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RunTests : GameTest
{
    /// <summary>From the stage menu: the start wave moved by the given steps, the first craft, into the run.</summary>
    void Go(int waveSteps)
    {
        // A positive count clicks WaveNext and a negative one clicks WavePrev, each |waveSteps|
        // times. For example, Go(-3) clicks WavePrev three times.
        for (int i = 0; i < Math.Abs(waveSteps); i++) Click(waveSteps > 0 ? "WaveNext" : "WavePrev");
        Click("Next");
        Click("Go");
        WaitUntil(() => Scene == "game" && Game.isGameStarted(), 20f);
    }

    void StartAtWave(int wave)
    {
        Boot();
        Click("Play");
        Wait(0.5f);
        // Wave 1 is the default, so it needs no steps; wave 3 needs two.
        Go(wave - 1);
    }

    /// <summary>A lethal hit, then the game-over panel.</summary>
    static void Die()
    {
        Game.HurtPlayer(99);
        WaitUntil(() => Game.gameOverPanel.activeSelf, 10f);
    }

    /// <summary>Every enemy is shot down as it comes, until the stage is cleared or the given wave starts.</summary>
    static void Fight(int untilWave = 0)
    {
        WaitUntil(() =>
        {
            // The loop runs over a copy of the target list, so it stays valid if a hit takes an
            // enemy out of the list.
            foreach (GameObject enemy in Game.myEnemyTargets.ToArray()) enemy.GetComponent<Hitpoints>().GotHit(9, "test");
            // With untilWave 0 the wait ends at game over from a win or a death; otherwise it ends
            // as soon as that wave is current.
            return untilWave > 0 ? Game.getCurrentWave() == untilWave : Game.isGameOver();
        }, 30f);
    }

    /// <summary>A game-over button that reloads the stage through the blank loader.</summary>
    static void Reloaded(string button)
    {
        Click(button);
        // Right after the click the blank scene is loaded; the game scene follows within 20 s.
        Assert.Equal("blank", Scene);
        WaitUntil(() => Scene == "game" && Game.isGameStarted() && !Game.isGameOver(), 20f);
    }

    [Fact]
    public void GameOverDropsTheCraftAnnouncesUnlocksAndSavesTheBest()
    {
        // The count starts at 2 so that the game over at wave 2 announces SHIELD as unlocked.
        PlayerPrefs.SetInt("CumulativeWaveCount", 2);
        StartGame();
        WaitUntil(() => Game.getCurrentWave() == 2 && Game.getAliveEnemyCount() > 1, 20f);
        int enemies = Game.getAliveEnemyCount();
        // One frame after a 5-point hit the run must already be over and the HUD hidden.
        Game.HurtPlayer(5);
        Engine.Frame();
        Assert.True(Game.isGameOver());
        Assert.False(Game.HUDPanel.activeSelf);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<Notifier>(), n => n.myText.text == "\"SHIELD\"\nUNLOCKED!");
        float height = Craft.transform.position.y;
        Wait(0.2f);
        Assert.Equal(enemies - 1, Game.getAliveEnemyCount());
        // During the 0.2 s the craft falls and one enemy is removed.
        Assert.True(Craft.transform.position.y < height);

        WaitUntil(() => Game.gameOverPanel.activeSelf, 5f);
        Assert.Equal(0, Game.getAliveEnemyCount());
        Assert.Equal("GAME OVER", Text("GameOverText"));
        Assert.Equal("WAVE 2", Text("GameOverSubText"));
        Assert.Equal("RETRY?", Text("RetryText"));
        Assert.Equal(2, PlayerPrefs.GetInt("BestWave"));
        // The best time must be saved as exactly the run's time score.
        Assert.Equal(Game.getTimeScore(), PlayerPrefs.GetFloat("BestTime"));
        Assert.True(Game.getTimeScore() > 10f);
        Assert.Contains("Analytics event: GameOver Stage=INTRO Wave=2", log.ToString());
        Assert.Contains("GPManager: score 2 sent to YOUR_LEADERBOARD_ID", log.ToString());
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void StageClearCompletesTheStageAndUnlocksTheNext()
    {
        // Starting at wave 3, the final wave of the first stage, lets Fight clear the stage
        // quickly.
        StartAtWave(3);
        float ortho = Camera.main.orthographicSize;
        Fight();
        Assert.True(Game.didPlayerWon());
        Wait(1.2f);
        Assert.Equal("MISSION\nCOMPLETED", Text("GameOverText"));
        // After a win the retry label is left empty.
        Assert.Equal(string.Empty, Text("RetryText"));
        Assert.True(GameObject.Find("StageUnlocked").GetComponent<Text>().enabled);
        Assert.True(GeneralManager.Instance.stageList[0].completed);
        Assert.True(GeneralManager.Instance.stageList[1].unlocked);
        Assert.Equal(1, PlayerPrefs.GetInt("StageIndex"));
        Assert.Equal(1, PlayerPrefs.GetInt("StageWasUnlocked"));
        Assert.Equal(3, PlayerPrefs.GetInt("BestWave"));
        Assert.Contains("GPManager: achievement YOUR_STAGE_CLEAR_ACHIEVEMENT_ID progress 100", log.ToString());
        // After the win the camera is expected to be smaller than the midpoint between its
        // starting size and 50.
        Assert.True(Camera.main.orthographicSize < (ortho + 50f) / 2f);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void ContinueResumesAtTheWaveReachedOncePerRun()
    {
        StartGame();
        WaitUntil(() => Game.getCurrentWave() == 2, 20f);
        Die();
        Assert.Equal("WAVE 2", Text("GameOverSubText"));
        Reloaded("Continue");
        Assert.Contains("MainosManager: rewarded video", log.ToString());
        // Resuming at wave 2 of 3 shows one third of the waves as done.
        Assert.Equal(1f / 3f, Game.wavesProgress.value);
        WaitUntil(() => Game.getAliveEnemyCount() > 0, 20f);
        Assert.Equal("* WAVE 2 *", Text("Infoboard"));
        Assert.Equal(2, Game.getCurrentWave());
        Die();
        // A second death in the same run offers Retry only.
        Assert.Null(GameObject.Find("Continue"));
        Assert.NotNull(GameObject.Find("Retry"));
        // A new run started from the menu gets its own continue.
        Click("Menu");
        WaitUntil(() => Scene == "select", 20f);
        // One step from wave 1 starts the new run at wave 2, the earliest wave where a continue is
        // offered.
        Go(1);
        WaitUntil(() => Game.getCurrentWave() == 2, 20f);
        Die();
        Assert.NotNull(GameObject.Find("Continue"));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void ContinueIsNotOfferedBeforeWaveTwoOrAfterAWin()
    {
        StartGame();
        WaitUntil(() => Game.getCurrentWave() == 1, 20f);
        Die();
        Assert.Null(GameObject.Find("Continue"));
        Click("Menu");
        WaitUntil(() => Scene == "select", 20f);
        // Two steps start at wave 3, so Fight ends in a win, and a win offers no continue.
        Go(2);
        Fight();
        WaitUntil(() => Game.gameOverPanel.activeSelf, 5f);
        Assert.Null(GameObject.Find("Continue"));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void RetryReloadsTheStageWithAnAdEveryThirdTimeAndGoesToSelectAfterAWin()
    {
        StartAtWave(3);
        for (int i = 1; i <= 3; i++)
        {
            Die();
            Reloaded("Retry");
            Assert.Contains("MainosManager: retry " + i + " since the last interstitial", log.ToString());
            // The interstitial is expected only on the third retry.
            Assert.Equal(i == 3, log.ToString().Contains("MainosManager: interstitial"));
        }
        Fight();
        WaitUntil(() => Game.gameOverPanel.activeSelf, 5f);
        Click("Retry");
        WaitUntil(() => Scene == "select", 20f);
        // Retrying after a win goes to the select scene, and no GameManager instance is left.
        Assert.True(GameManager.Instance == null);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void StartWaveIsClampedToTheStageAndAContinueOverridesIt()
    {
        // Wave 5 is asked for, but the stage is expected to start at its last wave, 3.
        StartAtWave(5);
        WaitUntil(() => Game.getAliveEnemyCount() > 0, 20f);
        Assert.Equal("* FINAL WAVE *", Text("Infoboard"));
        Assert.Equal(3, Game.getCurrentWave());
        Die();
        Click("Menu");
        WaitUntil(() => Scene == "select", 20f);
        // The menu keeps the choice of 5, so three steps back select wave 2; Fight(3) stops as
        // wave 3 begins.
        Go(-3);
        Fight(3);
        Die();
        Reloaded("Continue");
        WaitUntil(() => Game.getAliveEnemyCount() > 0, 20f);
        // The continue resumes at the wave reached (3), not at the chosen start wave.
        Assert.Equal(3, Game.getCurrentWave());
        Die();
        Reloaded("Retry");
        WaitUntil(() => Game.getAliveEnemyCount() > 0, 20f);
        // Retry goes back to the chosen start wave, 2.
        Assert.Equal("* WAVE 2 *", Text("Infoboard"));
        Die();
        // After the Retry a Continue is expected again.
        Assert.NotNull(GameObject.Find("Continue"));
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
