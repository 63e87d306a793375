// Stand-in for the ad service (banners, interstitials and rewarded videos): shows no ad, keeps the state the scripts ask about and logs each call.
using UnityEngine;

public class MainosManager : MonoBehaviour {
	public static MainosManager Instance = null;

	private bool bannerShown = false;
	private int retriesSinceInterstitial = 0;

	void Awake() {
		if (Instance == null) {
			Instance = this;
		} else if (Instance != this) {
			Debug.Log("<color=#ff8800>Removing extra MainosManager</color>");
			Destroy(gameObject);
		}
		DontDestroyOnLoad(gameObject);
	}

	public void GameStarted() {
		Debug.Log("MainosManager: game started");
	}

	public void RequestBanner() {
		if (!bannerShown) {
			bannerShown = true;
			Debug.Log("MainosManager: banner shown");
		}
	}

	public void DestroyBanner() {
		if (bannerShown) {
			bannerShown = false;
			Debug.Log("MainosManager: banner removed");
		}
	}

	public void Retry() {
		retriesSinceInterstitial++;
		Debug.Log("MainosManager: retry " + retriesSinceInterstitial + " since the last interstitial");
	}

	/// <summary>
	/// An interstitial is due every third retry since the last one shown.
	/// </summary>
	public bool MainosKatko() {
		return retriesSinceInterstitial >= 3;
	}

	public void ShowInterstitial() {
		retriesSinceInterstitial = 0;
		Debug.Log("MainosManager: interstitial (no ad shown)");
	}

	public void Continue() {
		Debug.Log("MainosManager: continue");
	}

	public bool isRewardedVideoLoaded() {
		return true;
	}

	/// <summary>
	/// The video counts as watched at once.
	/// </summary>
	public void ShowRewardBasedVideo() {
		Debug.Log("MainosManager: rewarded video (no ad shown)");
		HandleRewardBasedVideoRewarded();
	}

	/// <summary>
	/// The reward is a continue of the running game.
	/// </summary>
	public void HandleRewardBasedVideoRewarded() {
		Debug.Log("MainosManager: rewarded");
		if (GameManager.Instance != null) {
			GameManager.Instance.Continue();
		}
	}
}
