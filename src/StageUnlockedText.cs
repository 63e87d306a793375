/*
 * Keeps the message and its blinking off until the game is over with PlayerPrefs StageWasUnlocked
 * above zero, then keeps both on.
 */
using UnityEngine;

public class StageUnlockedText : MonoBehaviour {
    public UnityEngine.UI.Text myText;
    public BlinkingColor blink;

    void Start() {
        blink.enabled = false;
        myText.enabled = false;
    }

    void Update() {
        if (GameManager.Instance.isGameOver()) {
            if (PlayerPrefs.GetInt("StageWasUnlocked") > 0) {
                blink.enabled = true;
                myText.enabled = true;
            }
        }
    }
}
