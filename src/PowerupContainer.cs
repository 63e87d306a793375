/*
 * Stores inspector-set pairs of powerup name and icon sprite; no logic runs.
 */
using UnityEngine;

public class PowerupContainer : MonoBehaviour {
	
	[System.Serializable]
	public class PowerupList {
		public string powerupName;
		public Sprite powerupIcon;
	}
	public PowerupList[] powerupData;

	void Start () {
	
	}

	void Update () {
	
	}
}
