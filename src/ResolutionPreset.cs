using UnityEngine;

public class ResolutionPreset : MonoBehaviour
{
	public int max = 1280;

	void Start ()
	{
		// Only screens with a side above max are scaled down, keeping aspect ratio.
		if (Screen.width > max || Screen.height > max)
		{
			// change to generic
			int setWidthBiggest = max;
			
			float biggest = Screen.width;
			float smallest = Screen.height;
			float tempBig; float tempSml;
			if (biggest > smallest) {
				tempBig = biggest;
				tempSml = smallest;
			} else {
				tempBig = smallest;
				tempSml = biggest;
			}
			
			
			// Resolutions:
			// 1/1 = 1x1;
			// 4/3 = 1.33x1
			// 16/9 = 1.7777x1
			// 16/10 = 1.6x1
			float aspectRatio = tempBig / tempSml;

			// Example: 2560x1440 gives ratio 1.777, so 1280x720.
			int setHeightSmallest = (int)Mathf.Round(setWidthBiggest/aspectRatio);
			Debug.Log("RESO: " + setWidthBiggest + " : " + setHeightSmallest);
			if (biggest > smallest) {
				Screen.SetResolution(setWidthBiggest, setHeightSmallest, true); // w, h
			} else {
				// In portrait the long side goes to height.
				Screen.SetResolution(setHeightSmallest, setWidthBiggest, true); // w, h
			}
			// Screen.width may still show the old size until the next frame, so the size asked for is stored.
			string resolution = (biggest > smallest) ? setWidthBiggest + "x" + setHeightSmallest : setHeightSmallest + "x" + setWidthBiggest;
			PlayerPrefs.SetString("CurrentResolution", resolution);

		}
		
		int bootCount = PlayerPrefs.GetInt("BootCount");
		// The count stops at 999, which also ends rating prompts.
		if (bootCount < 999) {
			bootCount++;
			PlayerPrefs.SetInt("BootCount", bootCount);
		}
		
		// Agreement is checked last, so it overrides the rating scene until accepted.
		string nextScene = "title"; // status as normal
		if (PlayerPrefs.GetInt("BootCount") < 999 && PlayerPrefs.GetInt("RatingDone") < 1 && PlayerPrefs.GetInt("BootCount") >= 5) {
			nextScene = "rate";
		}
		
		// loppuun
		if (!PlayerPrefs.HasKey("AgreementDone") || PlayerPrefs.GetInt("AgreementDone") < 1) {
			nextScene = "agreement";
		}
		MySceneLoader.LoadLevel(nextScene);
	}

}
