/*
 * Each frame gives the text, the image or both the colour from MyUtils.BlinkingColor(), as
 * selected by blinkTarget.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlinkingColor : MonoBehaviour
{
    public enum BlinkTarget
    {
        Text = 0,
        Image = 1,
        Both = 2
    }

    public BlinkTarget blinkTarget;
    public Text myText;
    public Image myImage;

    void Update()
    {
        switch (blinkTarget)
        {
            case BlinkTarget.Text:
                // Empty text is skipped and keeps its last colour until it gets content; the image
                // has no such check.
                if(myText.text.Length>0)
                    myText.color = MyUtils.BlinkingColor();
                break;

            case BlinkTarget.Image:
                myImage.color = MyUtils.BlinkingColor();
                break;

            case BlinkTarget.Both:
                if (myText.text.Length > 0)
                    myText.color = MyUtils.BlinkingColor();

                myImage.color = MyUtils.BlinkingColor();
                break;

            default:
                break;
        }
    }
}
