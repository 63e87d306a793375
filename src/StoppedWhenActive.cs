/*
 * Keeps GameManager's stop toggle on for as long as this object is enabled.
 */
using UnityEngine;

public class StoppedWhenActive : MonoBehaviour {
    void OnEnable() {
        GameManager.Instance.ToggleStop(true);
    }

    void OnDisable() {
        GameManager.Instance.ToggleStop(false);
    }
}
