/*
 * Closing the ad stops ambient sound, runs the rewarded-video reward handler and loads the game
 * scene. Each step is skipped when its manager is missing.
 */
using UnityEngine;

public class DebugMainosScene : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void CloseAd()
	{
		Debug.Log ("Close ad");
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlayAmbient(false);
        }

        if (MainosManager.Instance != null)
        {
            MainosManager.Instance.HandleRewardBasedVideoRewarded();
        }

        if (GeneralManager.Instance != null)
        {
            GeneralManager.Instance.GoTo("game");
        }
		
	}
}
