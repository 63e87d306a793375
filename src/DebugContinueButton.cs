/*
 * Each time it is enabled, shows the continue button only when no continue has been used and the
 * game state allows a rewarded-video offer.
 */
using UnityEngine;

public class DebugContinueButton : MonoBehaviour {

    public GameObject myButton;

	// Use this for initialization
	void OnEnable () 
    {
        if(GeneralManager.Instance != null)
        {
            if(GeneralManager.Instance.countContinuesUsed() > 0)
            {
                CancelAd();
            }
            else
            {
                myButton.SetActive(true);
            }
        }

        // These checks can only hide the button, overriding the show above: a win, no loaded
        // rewarded video, or a wave below 2 each hide it.
        if(GameManager.Instance != null)
        {
            if(GameManager.Instance.didPlayerWon())
            {
                CancelAd();
                return;
            }

            if(!MainosManager.Instance.isRewardedVideoLoaded())
                CancelAd();

            if(GameManager.Instance.getCurrentWave() < 2)
                CancelAd();
        }
	}
	
    private void CancelAd()
    {
        myButton.SetActive(false);
    }
}
