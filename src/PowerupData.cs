/*
 * Tracks one timed powerup. Activate sets an expiry of now plus duration, and isActive recomputes
 * the flag from that expiry, so expiry needs no separate tick.
 */
using UnityEngine;

[System.Serializable]
public class PowerupData {

	public float duration;
	public float activationEnds; // gets calculated
	public bool autoActivation;
	public bool active;
	public string myName = "?";

	public PowerupData (string nam, float dur) {
		Debug.Log("Creating powerup: " + nam);
		myName = nam;
		duration = dur;
		active = false;
	}

	public void Picked () {
		if (autoActivation == true) {
			Activate();
		}
	}

	public void Activate () {
		if (duration > 0) { // 2016-10-11 toggle vs ei durationia
			// Reactivating restarts the expiry from now rather than adding to the time left.
			activationEnds = Time.time + duration;
			if (active == false) {
				active = true;
			}
		}
	}

	public void Deactivate () {
		activationEnds = 0;
		active = false;
	}

	public bool isActive () {
		active = Time.time < activationEnds;
		return active;
	}

}
