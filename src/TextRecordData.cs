/*
 * Shows the best wave and the longest game time from PlayerPrefs every frame, with the time
 * formatted by MyUtils.floatToTimecodeString.
 */
using UnityEngine;

public class TextRecordData : MonoBehaviour {
    private UnityEngine.UI.Text myText;

    void Start() {
        myText = GetComponent<UnityEngine.UI.Text>();
    }

    void Update() {
        myText.text = "BEST WAVE: " + PlayerPrefs.GetInt("BestWave") + "\nLONGEST GAME: " + MyUtils.floatToTimecodeString(PlayerPrefs.GetFloat("BestTime"));
    }
}
