/*
 * Every frame, writes the text returned by GeneralManager.getHeliSpecs into the Text on this
 * object.
 */
using UnityEngine;

public class TextCurrentSpecs : MonoBehaviour {
    private UnityEngine.UI.Text myText;

    void Start() {
        myText = GetComponent<UnityEngine.UI.Text>();
    }

    void Update() {
        myText.text = string.Empty + GeneralManager.Instance.getHeliSpecs();
    }
}
