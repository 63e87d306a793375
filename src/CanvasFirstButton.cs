/*
 * Selects firstSelected every time the object is enabled, so UI navigation starts on that button.
 */
using UnityEngine;

public class CanvasFirstButton : MonoBehaviour {
    public UnityEngine.UI.Button firstSelected;

    void OnEnable() {
        firstSelected.Select();
    }
}
