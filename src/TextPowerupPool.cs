/*
 * Every frame, lists the unlocked power-ups and stages from GeneralManager under two headings.
 * Frames where no GeneralManager exists are skipped.
 */
using UnityEngine;

public class TextPowerupPool : MonoBehaviour {
    private UnityEngine.UI.Text myText;

    void Start() {
        myText = GetComponent<UnityEngine.UI.Text>();
    }

    void Update() {
        if (GeneralManager.Instance == null) {
            return;
        }
        myText.text = "UNLOCKED POWER-UPS\n\n" + GeneralManager.Instance.ListOfPowerups() + "\nUNLOCKED STAGES:\n\n" + GeneralManager.Instance.ListOfStages();
    }
}
