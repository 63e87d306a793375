/*
 * Each frame, shows weaponLoadedCol and the helper text while GameManager reports the special
 * weapon loaded, and otherwise shows baseCol with the helper hidden.
 */
using UnityEngine;

public class SpecialWeaponBar : MonoBehaviour {
    public Color baseCol = Color.green;
    public Color weaponLoadedCol = Color.cyan;
    public UnityEngine.UI.Image myImage;
    public UnityEngine.UI.Text helper;
    void Start() {
        // If no image is assigned, uses an Image on the same object.
        if (!myImage) {
            myImage = gameObject.GetComponent<UnityEngine.UI.Image>();
        }
        myImage.color = baseCol;
    }

    // Update is called once per frame
    void Update() {
        if (GameManager.Instance.isSpecialWeaponLoaded()) {
            myImage.color = weaponLoadedCol;
            helper.enabled = true; 
        }
        else {
            myImage.color = baseCol;
            helper.enabled = false;
        }
    }
}
