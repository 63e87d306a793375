/*
 * Cycles a debug start powerup through the manager's powerup list, storing the pick under the
 * DebugStartPowerup preference key and showing it on the button. Start clears any stored pick and
 * replaces the built-in name list with the manager's.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugStartItem : MonoBehaviour {

	public Text buttonText;

	private string wantedPowerup = "-";
	private string[] powerupNames = new string[]{
		"SHIELD", "SMART BOMB",
		"180","360",
		"STASIS","AMOK",
		"SLOWMO","SUPER SHIELD",
		"SUPER SHOT",
		"HYPER SHOT",
		"LASER 360",
		"DOPPELGANGER",
		"HYPERBOLE",
		"HYPER SHIELD",
		"BIG GUN"
	};
	
	private int index = -1;
	
	// Use this for initialization
	void Start () {
		if(PlayerPrefs.HasKey("DebugStartPowerup")){
			PlayerPrefs.DeleteKey("DebugStartPowerup");
		}

		buttonText.text = "START WITH\n" + wantedPowerup;
		
		powerupNames = GeneralManager.Instance.getPowerupList();
	}
	
	public void Next()
	{
		index++;
		
		// Stepping past the last name returns to index -1, meaning no powerup: the key is deleted
		// and the label shows a dash.
		if(index >= powerupNames.Length)
		{
			index = -1;
			
			if(PlayerPrefs.HasKey("DebugStartPowerup")){
				PlayerPrefs.DeleteKey("DebugStartPowerup");
			}

			wantedPowerup = "-";
			buttonText.text = "START WITH\n" + wantedPowerup;	

			return;
		}
		
		wantedPowerup = powerupNames[index];
		buttonText.text = "START WITH\n" + wantedPowerup;
		
		PlayerPrefs.SetString("DebugStartPowerup", wantedPowerup);
	}

	public void UnlockStages()
	{
		GeneralManager.Instance.UnlockStages();
	}
}
