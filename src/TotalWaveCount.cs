using UnityEngine;

public class TotalWaveCount : MonoBehaviour {

    void Start() {
        if (GPManager.Instance != null) {
            // The stored wave count is sent as a long; a missing key reports 0.
            int waves = PlayerPrefs.GetInt("CumulativeWaveCount");
            string s_waves = waves.ToString();
            long l_waves = long.Parse(s_waves);
            GPManager.Instance.ReportScore("LEADERBOARD_ID_PLACEHOLDER", l_waves);
        }
    }
}
