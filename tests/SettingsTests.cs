/*
 * Checks that the option buttons change and save settings and that their button alpha shows them:
 * 1 when on, 0.2 when off. They also check that sound plays at the saved volumes and pauses with
 * the game, and that volume steps wrap around. The music volume drives the music and ambient
 * sources, and the SFX volume drives the sfx and voice sources.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : GameTest
{
    static float Alpha(string button)
    {
        // Single throws unless exactly one button has that name.
        return Object.FindObjectsOfType<Button>().Single(b => b.name == button).GetComponent<Image>().color.a;
    }

    static SoundManager Sound { get { return SoundManager.Instance; } }

    static float[] Volumes()
    {
        // The order of the result is music, ambient, sfx, voice.
        return new[] { Sound.musicSource.volume, Sound.ambientSource.volume, Sound.sfxSource.volume, Sound.voiceSource.volume };
    }

    [Fact]
    public void OptionButtonsToggleSettingsShowThemAndCamerasTakePortraitSize()
    {
        Boot();
        // A height of 80 at a 1280×720 ratio gives a size of about 142.222 in both menu and game.
        float portrait = 80f * 1280f / 720f;
        Assert.Equal(portrait, Camera.main.orthographicSize, 3);
        Assert.Equal(0.2f, Alpha("VFX"), 3);
        Click("VFX");
        Wait(0.1f);
        Assert.True(PlayerPrefsX.GetBool("VideoFX"));
        // Turning VFX on is expected to select quality level 1; turning it off selects 0.
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.Equal(1f, Alpha("VFX"), 3);
        Assert.Equal("ENEMIES\nFOLLOW:\nTrue", Text("EnemyFollowText"));
        // The finally block restores the default even when an assertion fails.
        try
        {
            Click("EnemyFollow");
            Wait(0.1f);
            Assert.Equal("ENEMIES\nFOLLOW:\nFalse", Text("EnemyFollowText"));
            Click("EnemyFollow");
            Wait(0.1f);
            Assert.Equal("ENEMIES\nFOLLOW:\nTrue", Text("EnemyFollowText"));
        }
        finally
        {
            // The setting is a static of the process; later tests expect enemies to follow.
            HeliSettings.enemyFollowPlayer = true;
        }

        StartGame();
        Assert.Equal(portrait, Camera.main.orthographicSize, 3);
        Click("Pause");
        Assert.Equal(1f, Alpha("VFX"), 3);
        Assert.Equal(1f, Alpha("SFX"), 3);
        Assert.Equal(1f, Alpha("Music"), 3);
        Click("VFX");
        Click("SFX");
        Click("Music");
        Wait(0.1f);
        Assert.False(PlayerPrefsX.GetBool("VideoFX"));
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        // The default of -1 makes a missing key fail the check instead of reading as 0.
        Assert.Equal(0f, PlayerPrefs.GetFloat("SFXVolume", -1f));
        Assert.Equal(0f, PlayerPrefs.GetFloat("MusicVolume", -1f));
        Assert.Equal(0.2f, Alpha("VFX"), 3);
        Assert.Equal(0.2f, Alpha("SFX"), 3);
        Assert.Equal(0.2f, Alpha("Music"), 3);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void SoundPlaysAtSavedVolumesAndPausesWithTheGame()
    {
        PlayerPrefs.SetFloat("SFXVolume", 0.5f);
        PlayerPrefs.SetFloat("MusicVolume", 0.25f);
        Boot();
        Assert.Equal(new[] { 0.25f, 0.25f, 0.5f, 0.5f }, Volumes());
        Assert.False(Sound.sfxSource.isPlaying);
        // The SignIn click is expected to play an sfx sound.
        Click("SignIn");
        Assert.True(Sound.sfxSource.isPlaying);
        GeneralManager.Instance.AddItemToPowerupPool("SHIELD");
        StartGame();
        Assert.Equal(new[] { 0.25f, 0.25f, 0.5f, 0.5f }, Volumes());
        Assert.True(Sound.musicSource.isPlaying && Sound.musicSource.loop);
        Assert.Equal("music", Sound.musicSource.clip.name);
        Assert.True(Sound.ambientSource.isPlaying && Sound.ambientSource.loop);
        Assert.Equal("ambient", Sound.ambientSource.clip.name);
        Game.PowerupPicked("SHIELD");
        Assert.True(Sound.voiceSource.isPlaying);
        Assert.Equal("SHIELD voice", Sound.voiceSource.clip.name);

        Click("Pause");
        // Pausing stops music, ambient and voice, while sfx keeps playing.
        Assert.False(Sound.musicSource.isPlaying || Sound.ambientSource.isPlaying || Sound.voiceSource.isPlaying);
        Assert.True(Sound.sfxSource.isPlaying);
        Click("Resume");
        Assert.True(Sound.musicSource.isPlaying && Sound.ambientSource.isPlaying);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void VolumeStepsAQuarterWrapsPastFullAndIsKept()
    {
        // From 0.75, three steps of 0.25 give 1, then a wrap to 0, then 0.25.
        PlayerPrefs.SetFloat("MusicVolume", 0.75f);
        StartGame();
        Click("Pause");
        float[] music = new float[3];
        for (int i = 0; i < 3; i++)
        {
            Click("Music");
            music[i] = Sound.musicSource.volume;
            Assert.Equal(music[i], Sound.ambientSource.volume);
        }
        Assert.Equal(new[] { 1f, 0f, 0.25f }, music);
        // Two SFX clicks are expected to leave the sfx volume at 0.25.
        Click("SFX");
        Click("SFX");
        Assert.Equal(0.25f, Sound.sfxSource.volume);
        Assert.Equal(0.25f, Sound.voiceSource.volume);
        // After a reboot all four sources come back at the stored 0.25.
        Boot();
        Assert.Equal(new[] { 0.25f, 0.25f, 0.25f, 0.25f }, Volumes());
    }
}
