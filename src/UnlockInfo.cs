/*
 * Shows GeneralManager's DynamicUnlockInfo text, refreshed every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockInfo : MonoBehaviour {
    public Text info;
    void Start() {
        info.text = string.Empty;
    }

    void Update() {
        info.text = GeneralManager.Instance.DynamicUnlockInfo();
    }
}
