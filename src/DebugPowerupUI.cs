/*
 * Shows one powerup's position, name and icon from the general manager's data. Browse steps the
 * index and wraps at both ends, and PlayAudio announces that powerup's sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugPowerupUI : MonoBehaviour {

	public Text teksti;
	public Image ikoni;
	public AudioSource audio;

	private int index = 0;
	private string powerupName = string.Empty;

	// Use this for initialization
	void Start () 
	{
		teksti.text = string.Empty;
		ikoni.sprite = null;

		UpdateUI ();
	}

	public void Browse(int dir)
	{
		index += dir;
		// With 10 powerups, going forward from index 9 gives 0, and going back from 0 gives 9.
		if (index >= GeneralManager.Instance.powerupData.Length) {
			index = 0;
		} else if (index < 0) {
			index = GeneralManager.Instance.powerupData.Length-1;
		}

		UpdateUI ();
	}

	void UpdateUI()
	{
		int tekstiIndex = index + 1;
		teksti.text = tekstiIndex + "/" + GeneralManager.Instance.powerupData.Length + "\n" + GeneralManager.Instance.getPowerupName (index);
		ikoni.sprite = GeneralManager.Instance.getPowerupIcon (index);
	}

	public void PlayAudio()
	{
		if (SoundManager.Instance != null) 
		{
			SoundManager.Instance.Announce (GeneralManager.Instance.getPowerupAudio(GeneralManager.Instance.getPowerupName(index)));
		}
	}

}
