/*
 * Sets the slider to GeneralManager's unlock percent once, in Start; later changes are not shown.
 */
using UnityEngine;

public class UnlockProgressSlider : MonoBehaviour {
    private UnityEngine.UI.Slider mySlider;

    void Start() {
        mySlider = GetComponent<UnityEngine.UI.Slider>();
        mySlider.value = GeneralManager.Instance.getUnlockPercent();
    }
}
