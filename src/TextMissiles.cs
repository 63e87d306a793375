/*
 * Every frame, writes the text returned by GameManager.getMissileText into the Text on this
 * object.
 */
using UnityEngine;

public class TextMissiles : MonoBehaviour {
    private UnityEngine.UI.Text myText;

    void Start() {
        myText = GetComponent<UnityEngine.UI.Text>();
    }

    void Update() {
        myText.text = string.Empty + GameManager.Instance.getMissileText();
    }
}
