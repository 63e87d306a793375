/*
 * Holds the game manager's amok state on for exactly as long as this object is enabled.
 */
using UnityEngine;

public class AmokWhenActive : MonoBehaviour {

    void OnEnable() {
        GameManager.Instance.ToggleAmok(true);
    }

    void OnDisable() {
        GameManager.Instance.ToggleAmok(false);
    }
}
