// Stand-in for the Google Play Games sign-in, leaderboard and achievement service: keeps the signed-in state and the reports it is sent, and logs them. Nothing goes over the network.
using System.Collections.Generic;
using UnityEngine;

public class GPManager : MonoBehaviour {
	public static GPManager Instance = null;

	private bool signedIn = false;
	private Dictionary<string, long> bestScores = new Dictionary<string, long>();
	private Dictionary<string, double> achievements = new Dictionary<string, double>();

	void Awake() {
		if (Instance == null) {
			Instance = this;
		} else if (Instance != this) {
			Debug.Log("<color=#ff8800>Removing extra GPManager</color>");
			Destroy(gameObject);
		}
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Signs in by itself unless the player quit signed out last time (ConfirmExit.Quit).
	/// </summary>
	void Start() {
		if (Instance != this) {
			return;
		}
		if (PlayerPrefs.GetInt("CancelAutomaticLogin") != 1) {
			SignIn();
		}
	}

	public void SignIn() {
		signedIn = true;
		Debug.Log("GPManager: signed in");
	}

	public void SignOut() {
		signedIn = false;
		Debug.Log("GPManager: signed out");
	}

	public bool IsUserAuthenticated() {
		return signedIn;
	}

	/// <summary>
	/// Keeps the best score per board.
	/// </summary>
	public void ReportScore(string board, long score) {
		if (!signedIn) {
			Debug.Log("GPManager: not signed in, score " + score + " for " + board + " not sent");
			return;
		}
		if (!bestScores.ContainsKey(board) || score > bestScores[board]) {
			bestScores[board] = score;
		}
		Debug.Log("GPManager: score " + score + " sent to " + board);
	}

	/// <summary>
	/// Keeps the highest progress per achievement.
	/// </summary>
	public void ReportAchievementProgress(string id, double progress) {
		if (!signedIn) {
			Debug.Log("GPManager: not signed in, achievement " + id + " not sent");
			return;
		}
		if (!achievements.ContainsKey(id) || progress > achievements[id]) {
			achievements[id] = progress;
		}
		Debug.Log("GPManager: achievement " + id + " progress " + progress);
	}

	public void GPShowLeaderboardUI() {
		Debug.Log("GPManager: leaderboards (" + bestScores.Count + ")");
		foreach (KeyValuePair<string, long> board in bestScores) {
			Debug.Log("GPManager: " + board.Key + ": " + board.Value);
		}
	}
}
