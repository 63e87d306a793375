/*
 * Button handlers for the rating, agreement and quit panels; most of them play a menu click and
 * then load the whereTo scene. The clicked flag is reset in Start, so only the first of NotNow or
 * RateApp acts in each scene load. NotNow sets BootCount and RatingDone to 0, while RateApp sets
 * them to 999 and 1 and then opens the store page.
 */
using UnityEngine;

public class RatePanels : MonoBehaviour {
    private bool clicked;

    public string whereTo = "game";

    void Start() {
        clicked = false;
    }

    public void NotNow() {
        if (clicked) { return; }
        clicked = true;
        PlayerPrefs.SetInt("BootCount", 0);
        PlayerPrefs.SetInt("RatingDone", 0);

        Onwards();
    }

    public void RateApp() {
        if (clicked) { return; }
        clicked = true;
        PlayerPrefs.SetInt("BootCount", 999);
        PlayerPrefs.SetInt("RatingDone", 1);

        string url;
        url = "market://details?id=com.galdetec.heli";
        Application.OpenURL(url);

        Onwards();
    }

    public void Goto( string myUrl ) {
        if (SoundManager.Instance != null) {
            SoundManager.Instance.MenuClick();
        }
        Application.OpenURL(myUrl);
    }
    public void Onwards() {
        if (SoundManager.Instance != null) {
            SoundManager.Instance.MenuClick();
        }
        MySceneLoader.LoadLevel(whereTo);
    }

    public void Quit() {
       
        Application.Quit();
    }

    public void AcceptAgreement() {
        if (SoundManager.Instance != null) {
            SoundManager.Instance.MenuClick();
        }
        PlayerPrefs.SetInt("AgreementDone", 1);
        MySceneLoader.LoadLevel(whereTo);
    }
}
