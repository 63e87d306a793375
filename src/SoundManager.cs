using UnityEngine;

/// <summary>
/// Persistent singleton for all game audio. Volumes step by a quarter and are saved in
/// PlayerPrefs; the music volume applies to music and ambient, the effects volume to effects and
/// voice.
/// </summary>
public class SoundManager : MonoBehaviour {
	public static SoundManager Instance = null;

	public AudioSource musicSource;
	public AudioSource ambientSource;
	public AudioSource sfxSource;
	public AudioSource voiceSource;

	public AudioClip music;
	public AudioClip ambient;

	public AudioClip borderHit;
	public AudioClip waveStarts;
	public AudioClip dash;
	public AudioClip powerupActivated;
	public AudioClip stageClear;
	public AudioClip gameOver;
	public AudioClip menuClick;
	public AudioClip waveDone;
	public AudioClip itemUnlocked;
	public AudioClip playerGun;
	public AudioClip tick;
	public AudioClip stageUnlocked;

	void Awake() {
		if (Instance == null) {
			Instance = this;
		} else if (Instance != this) {
			Debug.Log("<color=#ff8800>Removing extra SoundManager</color>");
			Destroy(gameObject);
		}
		DontDestroyOnLoad(gameObject);
	}

	void Start() {
		UpdateVolume();
	}

	/// <summary>
	/// Keeps playing if already on, so each game start does not restart the music.
	/// </summary>
	public void PlayMusic() {
		if (!musicSource.isPlaying) {
			musicSource.clip = music;
			musicSource.loop = true;
			musicSource.Play();
		}
	}

	public void PlayAmbient(bool status) {
		if (status) {
			ambientSource.clip = ambient;
			ambientSource.loop = true;
			ambientSource.Play();
		} else {
			ambientSource.Stop();
		}
	}

	public void PauseAudio() {
		musicSource.Pause();
		ambientSource.Pause();
		sfxSource.Pause();
		voiceSource.Pause();
	}

	public void UnPauseAudio() {
		musicSource.UnPause();
		ambientSource.UnPause();
		sfxSource.UnPause();
		voiceSource.UnPause();
	}

	/// <summary>
	/// A new announcement cuts the previous one; null plays nothing.
	/// </summary>
	public void Announce(AudioClip clip) {
		if (clip != null) {
			voiceSource.clip = clip;
			voiceSource.Play();
		}
	}

	void PlayEffect(AudioClip clip) {
		if (clip != null) {
			sfxSource.PlayOneShot(clip);
		}
	}

	public void BorderHit() { PlayEffect(borderHit); }
	public void WaveStarts() { PlayEffect(waveStarts); }
	public void Dash() { PlayEffect(dash); }
	public void PowerupActivated() { PlayEffect(powerupActivated); }
	public void StageClear() { PlayEffect(stageClear); }
	public void GameOver() { PlayEffect(gameOver); }
	public void MenuClick() { PlayEffect(menuClick); }
	public void WaveDone() { PlayEffect(waveDone); }
	public void ItemUnlocked() { PlayEffect(itemUnlocked); }
	public void PlayerGun() { PlayEffect(playerGun); }
	public void Tick() { PlayEffect(tick); }
	public void StageUnlocked() { PlayEffect(stageUnlocked); }

	public void SFXVolume(int step) {
		PlayerPrefs.SetFloat("SFXVolume", NextVolume(getSfxVolPercent(), step));
		UpdateVolume();
	}

	public void MusicVolume(int step) {
		PlayerPrefs.SetFloat("MusicVolume", NextVolume(getMusVolPercent(), step));
		UpdateVolume();
	}

	/// <summary>
	/// A quarter per step; past full goes back to 0.
	/// </summary>
	float NextVolume(float volume, int step) {
		volume += 0.25f * step;
		if (volume > 1f) {
			volume = 0f;
		}
		return volume;
	}

	public void UpdateVolume() {
		musicSource.volume = getMusVolPercent();
		ambientSource.volume = getMusVolPercent();
		sfxSource.volume = getSfxVolPercent();
		voiceSource.volume = getSfxVolPercent();
	}

	/// <summary>
	/// Nothing saved means full volume.
	/// </summary>
	public float getSfxVolPercent() {
		return PlayerPrefs.GetFloat("SFXVolume", 1f);
	}

	public float getMusVolPercent() {
		return PlayerPrefs.GetFloat("MusicVolume", 1f);
	}
}
