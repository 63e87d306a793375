/*
 * Checks the craft's flight controls and the run's pause handling through simulated input. It
 * covers steering by keys, mouse and touch with banking, camera follow, double-tap dashes and
 * their refill meter, and the shrinking border's warning, push-back and damage. It also covers
 * pausing by Escape, by buttons and by loss of focus. Dashes are counted from the captured console
 * log, which the harness starts empty for each test. Time-based checks depend on Wait advancing
 * game time.
 */
using System;
using System.Text.RegularExpressions;
using SleekRender;
using UnityEngine;
using Xunit;

public class FlightTests : GameTest
{
    /// <summary>
    /// Sends two taps with gap seconds of frames between them. The default gap of 0.1 s registers
    /// as a dash, while 0.2 s does not.
    /// </summary>
    static void DoubleTap(float gap = 0.1f)
    {
        Host.Execute("tap");
        Wait(gap);
        Host.Execute("tap");
    }

    /// <summary>
    /// Each accepted dash writes one "Godmode toggled: True" line, so counting that line in the log
    /// gives the number of dashes.
    /// </summary>
    int Dashes { get { return Regex.Matches(log.ToString(), "Godmode toggled: True").Count; } }

    [Fact]
    public void CraftTurnsTiltsIsFollowedAndDashes()
    {
        StartGame();
        Transform craft = Craft.transform;
        Transform mesh = craft.GetComponent<PlayerSteer>().mesh;
        // A run starts at height 74, with the crosshair hidden until the waves begin.
        Assert.Equal(74f, craft.position.y);
        Assert.False(Game.crosshair.GetComponent<UnityEngine.UI.Image>().enabled);
        Host.Execute("hold LeftArrow 0.5");
        float heading = craft.eulerAngles.y;
        Assert.InRange(heading, 270f, 290f);
        // Half a second of LeftArrow brings the heading to 270 to 290 and banks the mesh 8 to 15
        // degrees on z.
        Assert.InRange(mesh.localEulerAngles.z, 8f, 15f);
        // Holding both arrows together must leave the heading exactly unchanged.
        Input.SetKey(KeyCode.LeftArrow, true);
        Input.SetKey(KeyCode.RightArrow, true);
        Wait(0.5f);
        Input.SetKey(KeyCode.LeftArrow, false);
        Input.SetKey(KeyCode.RightArrow, false);
        Assert.Equal(heading, craft.eulerAngles.y);
        // Holding the mouse at x 600 for 0.3 s turns the craft right by 30 to 60 degrees. A touch
        // at x 100 for the same time turns it back to the earlier heading, within one decimal.
        Host.Execute("hold Mouse0 0.3 600 640");
        Assert.InRange(craft.eulerAngles.y, heading + 30f, heading + 60f);
        Host.Execute("touch 0.3 100 640");
        Assert.Equal(heading, craft.eulerAngles.y, 1);
        // The camera root follows the craft in x and z and stays at height 74.
        Assert.Equal(new Vector3(craft.position.x, 74f, craft.position.z), Game.mainCamRoot.position);

        Vector3 before = craft.position;
        DoubleTap();
        // A dash moves the craft 85 to 95 units and switches its collider off. The collider is
        // back on within 0.5 s.
        Assert.InRange(Vector3.Distance(before, craft.position), 85f, 95f);
        Assert.False(Craft.GetComponent<BoxCollider>().enabled);
        Wait(0.5f);
        Assert.True(Craft.GetComponent<BoxCollider>().enabled);

        // With the wave on and no enemy in range the crosshair settles 50 ahead of the craft.
        WaitUntil(() => Game.WavesStarted());
        Wait(0.5f);
        Assert.True(Game.crosshair.GetComponent<UnityEngine.UI.Image>().enabled);
        Vector3 aim = Camera.main.WorldToScreenPoint(craft.position + craft.forward * 50f);
        aim.z = 0f;
        Assert.True(Vector3.Distance(aim, Game.crosshair.position) < 20f);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void DoubleTapCountsOnlyWithinTwoTenthsOfASecond()
    {
        StartGame();
        // Taps 0.2 s apart give no dash. A third tap 0.1 s after the second one does, so the
        // window is measured from the previous tap.
        DoubleTap(0.2f);
        Assert.Equal(0, Dashes);
        Wait(0.1f);
        Host.Execute("tap");
        Assert.Equal(1, Dashes);
    }

    [Fact]
    public void DashMeterRefillsOverTwoSecondsBeforeTheNextDash()
    {
        StartGame();
        DoubleTap();
        Assert.Equal(1, Dashes);
        // A dash empties the meter, which is about 0.5 after 1 s. A double tap at that point is
        // refused, and the meter still reads 0.5 to 0.65. After 0.85 s more it is exactly 1, and
        // the next dash is accepted.
        Assert.InRange(Game.dashSlider.value, 0f, 0.05f);
        Wait(1f);
        Assert.InRange(Game.dashSlider.value, 0.45f, 0.55f);
        DoubleTap();
        Assert.Equal(1, Dashes);
        Assert.InRange(Game.dashSlider.value, 0.5f, 0.65f);
        Wait(0.85f);
        Assert.Equal(1f, Game.dashSlider.value);
        DoubleTap();
        Assert.Equal(2, Dashes);
    }

    [Fact]
    public void LeavingTheShrinkingRingFlashesAndTurnsTheCraftBack()
    {
        StartGame();
        // The ring shrinks by 8 units per second. When the vignette turns on, the radius must
        // equal the first positive radius minus 8 × elapsed time, to the nearest unit.
        WaitUntil(() => Game.getCurrentBorderRadius() > 0f);
        float radius = Game.getCurrentBorderRadius();
        float start = Time.time;
        SleekRenderSettings post = Camera.main.GetComponent<SleekRenderPostProcess>().settings;
        WaitUntil(() => post.vignetteEnabled);
        Assert.Equal(radius - 8f * (Time.time - start), Game.getCurrentBorderRadius(), 0);
        Vector3 origo = Game.getCurrentOrigo();
        // The vignette turns on when the craft is outside the ring and is off again 0.4 s later.
        // After another 0.6 s the craft is back inside with its one hitpoint intact.
        float outside = Vector3.Distance(origo, Craft.transform.position);
        Assert.True(outside > Game.getCurrentBorderRadius());
        Wait(0.4f);
        Assert.False(post.vignetteEnabled);
        Wait(0.6f);
        Assert.True(Vector3.Distance(origo, Craft.transform.position) < Game.getCurrentBorderRadius());
        Assert.Equal(1, Craft.GetComponent<Hitpoints>().hp);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void BorderHurtsAfterTwoSecondsOutsideAndTheThirdCrossingKills()
    {
        StartGame();
        // The craft stays where the test puts it, has hp to spare and is out of reach of enemy fire.
        Craft.GetComponent<Rigidbody>().isKinematic = true;
        Craft.GetComponent<BoxCollider>().enabled = false;
        Craft.GetComponentInChildren<PlayerGun>().enabled = false;
        Hitpoints hp = Craft.GetComponent<Hitpoints>();
        hp.hp = 100;
        WaitUntil(() => Game.WavesStarted());
        Vector3 inside = Game.getCurrentOrigo();
        Vector3 outside = inside + Vector3.forward * 250f;
        // A point 250 units forward of the ring's centre is outside the ring. Nothing happens for
        // 1.95 s, and by 2.45 s the craft has lost 25 to 35 hitpoints.
        Craft.transform.position = outside;
        Wait(1.95f);
        Assert.Equal(100, hp.hp);
        Wait(0.5f);
        Assert.InRange(hp.hp, 65, 75);

        // Each crossing from inside to outside counts. The second crossing costs exactly 1
        // hitpoint on its first frame, and the third costs 100. With about 70 hitpoints left that
        // drops below zero, and the game is over on the following frame.
        int left = hp.hp;
        Craft.transform.position = inside;
        Wait(0.1f);
        Craft.transform.position = outside;
        Engine.Frame();
        Assert.Equal(left - 1, hp.hp);
        Craft.transform.position = inside;
        Wait(0.1f);
        Craft.transform.position = outside;
        Engine.Frame();
        Assert.Equal(left - 100, hp.hp);
        Engine.Frame();
        Assert.True(Game.isGameOver());
        Wait(3f);
        // Three seconds after game over, every TextureAnimator must be within 5 units of the craft
        // on the x-z plane.
        foreach (TextureAnimator marker in UnityEngine.Object.FindObjectsOfType<TextureAnimator>())
        {
            Vector3 gap = marker.transform.position - Craft.transform.position;
            Assert.True(new Vector2(gap.x, gap.z).magnitude < 5f);
        }
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void EscapeButtonsAndFocusLossPauseAndResume()
    {
        StartGame();
        AudioSource music = SoundManager.Instance.musicSource;
        // Escape pauses the run: music stops and the craft holds its position for a full second. A
        // second Escape resumes music and movement.
        Host.Execute("press Escape");
        AssertPaused(true);
        Assert.False(music.isPlaying);
        Vector3 at = Craft.transform.position;
        Wait(1f);
        Assert.Equal(at, Craft.transform.position);
        Host.Execute("press Escape");
        AssertPaused(false);
        Assert.True(music.isPlaying);
        Wait(0.5f);
        Assert.NotEqual(at, Craft.transform.position);

        Click("Pause");
        AssertPaused(true);
        Click("Resume");
        AssertPaused(false);
        // Losing focus pauses the run, and Escape also resumes from that pause.
        Host.Execute("focus off");
        AssertPaused(true);
        Host.Execute("press Escape");
        AssertPaused(false);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    /// <summary>
    /// Pause state must agree across timeScale (0 paused, 1 running), GameManager, the active flags
    /// of both menus and the menu phase.
    /// </summary>
    static void AssertPaused(bool paused)
    {
        Assert.Equal(paused ? 0f : 1f, Time.timeScale);
        Assert.Equal(paused, Game.isPaused());
        Assert.Equal(paused, Game.pauseMenu.activeSelf);
        Assert.Equal(!paused, Game.gameMenu.activeSelf);
        Assert.Equal(paused ? MenuPhase.Paused : MenuPhase.Game, GeneralManager.Instance.menuPhase);
    }
}
