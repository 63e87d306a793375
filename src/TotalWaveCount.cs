/*
 * In Start, sends the saved CumulativeWaveCount as a leaderboard score through GPManager, if one
 * exists.
 */
using UnityEngine;

public class TotalWaveCount : MonoBehaviour {

    void Start() {
        if (GPManager.Instance != null) {
            GPManager.Instance.ReportScore("LEADERBOARD_ID_PLACEHOLDER", PlayerPrefs.GetInt("CumulativeWaveCount"));
        }
    }
}
