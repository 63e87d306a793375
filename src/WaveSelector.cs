/*
 * Shows the chosen start wave. BrowseWave passes dir to GeneralManager and then reads the wave
 * back, so any limits GeneralManager applies are what gets shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class WaveSelector : MonoBehaviour {
    public Text waveNum;
    void Awake() {
        waveNum.text = string.Empty + GeneralManager.Instance.getStartWave();
    }
    public void BrowseWave(int dir) {
        GeneralManager.Instance.BrowseStartWave(dir);
        waveNum.text = string.Empty + GeneralManager.Instance.getStartWave();
    }
}
