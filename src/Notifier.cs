/*
 * Fills a notice's text and sprite, and hides the image whenever the sprite is null.
 */
using UnityEngine;
using UnityEngine.UI;

public class Notifier : MonoBehaviour
{
    public Text myText;
    public Image myImage;

    public void UpdateTextImage(string teksti, Sprite kuva)
    {
        myText.text = teksti;
        myImage.sprite = kuva;

        if (myImage.sprite == null)
        {
            myImage.enabled = false;
        } else
        {
            myImage.enabled = true;
        }
    }
}
