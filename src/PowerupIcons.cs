/*
 * Each frame, sets every icon's alpha to 1 when GeneralManager reports its powerup unlocked, and
 * to 0.4 otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerupIcons : MonoBehaviour {

	string[] powerupNames = {
		"SHIELD",
		"SMART BOMB",
		"180",
		"360",
		"STASIS",
		"AMOK",
		"SLOWMO",
		"SUPER SHIELD",
		"SUPER SHOT",
		"HYPER SHOT",
		"LASER 360",
		"DOPPELGANGER",
		"HYPERBOLE",
		"HYPER SHIELD",
		"BIG GUN"};

	public Image[] powerupIcons;
	private float tmpAlpha;
	private Color[] iconColors;

	void Start () {
		// Azaa array
		iconColors = new Color[powerupIcons.Length];
		for (int i=0; i<iconColors.Length; i++) {
			iconColors[i] = Color.white;
			iconColors[i].a = 0.4f; // fade
		}
	}

	void Update () {
	
		for (int i=0; i<powerupIcons.Length; i++) {
			// Icon i is checked under name i, so the icons must follow the name order, with at
			// most fifteen of them.
			if (GeneralManager.Instance.isPowerupUnlocked(powerupNames[i]) == true) {
				iconColors[i].a = 1;
			} else {
				iconColors[i].a = 0.4f;
			}
			powerupIcons[i].color = iconColors[i];
		}

	}
}
