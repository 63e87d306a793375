/*
 * At start, clears two stage-progress preference keys and sets the lowest quality level if no
 * VideoFX preference exists. It then saves VideoFX as whether the quality level is above zero.
 */
using UnityEngine;

public class FirstBootSettings : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		if(PlayerPrefs.HasKey("StageWasCompleted"))
		{
			PlayerPrefs.DeleteKey("StageWasCompleted");		
		}
		
		if(PlayerPrefs.HasKey("StageWasUnlocked"))
		{
			PlayerPrefs.DeleteKey("StageWasUnlocked");		
		}

		if(!PlayerPrefs.HasKey("VideoFX"))
		{
			QualitySettings.SetQualityLevel(0, true);
		}

		if(QualitySettings.GetQualityLevel() > 0)
		{
			PlayerPrefsX.SetBool("VideoFX", true);
		}
		else
		{
			PlayerPrefsX.SetBool("VideoFX", false);
		}
	}
}
