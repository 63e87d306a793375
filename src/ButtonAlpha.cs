/*
 * Each frame sets the image's alpha to show a setting. The video button is at full alpha or 0.2
 * from the VideoFX flag; the sound buttons use effects or music volume plus 0.2, clamped to 0.2–1.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonAlpha : MonoBehaviour
{
    public bool sfx, vfx;
    public Image myImage;
    private float tmpAlpha;
    private Color myColor = Color.black;

    void Start()
    {
        myColor = myImage.color;
    }

    void Update()
    {
        // Without a SoundManager nothing updates, not even the video button.
        if (SoundManager.Instance == null) return;
        if (vfx) // [1,0.2] (video effect)
        {
            if (PlayerPrefsX.GetBool("VideoFX"))
            {
                tmpAlpha = 1f;
            }
            else
            {
                tmpAlpha = 0.2f;
            }
        }
        else
        {
            if (sfx) // [0.2,1]
            {
                // Example: a volume of 0.5 gives alpha 0.7, and 0.9 gives 1.1, which the clamp
                // reduces to 1.
                tmpAlpha = SoundManager.Instance.getSfxVolPercent() + 0.2f;
            }
            else
            {
                tmpAlpha = SoundManager.Instance.getMusVolPercent() + 0.2f;
            }
            tmpAlpha = Mathf.Clamp(tmpAlpha, 0.2f, 1f);
        }
        myColor.a = tmpAlpha;
        myImage.color = myColor;
    }
}
