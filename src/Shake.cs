/*
 * Jitters the local position around its Awake position while duration counts down in unscaled
 * time, so slow motion does not stretch it; at decreaseFactor 2 a 0.4 duration lasts 0.2 seconds.
 * The position snaps back when the shake ends, during game over, or while there is no GameManager.
 */
using UnityEngine;

public class Shake : MonoBehaviour {

	private Vector3 originalPos;
	public float duration = 0.4f;
	private float initDuration = 0.4f;
	public float amplitude = 0.2f;
	private float initAmplitude = 0.2f;
	private float maxAmplitude = 10;
	public float decreaseFactor = 2;
	public bool autoShake = false;

	void Awake () {
		originalPos = transform.localPosition;
		initDuration = duration;
		initAmplitude = amplitude;
		// Inspector values become the ShakeMe defaults; zeroing duration keeps the object still
		// until ShakeMe is called.
		duration = 0;

		if (autoShake) { ShakeMe();}
	}

	void Update () {
		Shaking();
	}

	// default
	public void ShakeMe () {
		amplitude = initAmplitude;
		duration = initDuration;
	}
	// power
	public void ShakeMe (int power) {
		// Integer division: power 25 adds 2, not 2.5.
		amplitude = initAmplitude + (power/10);
		if (amplitude > maxAmplitude) {amplitude = maxAmplitude;}
		duration = initDuration;
	}
		// specific
	public void ShakeMe (float presetPower, float presetDuration) {
		amplitude = presetPower;
		if (amplitude > maxAmplitude) {amplitude = maxAmplitude;}
		duration = presetDuration;
	}
	
	void Shaking () {
		if (duration > 0 && GameManager.Instance != null && GameManager.Instance.isGameOver() == false) {
				transform.localPosition = originalPos + Random.insideUnitSphere * amplitude;
				duration -= Time.unscaledDeltaTime * decreaseFactor;
		} else {
			duration = 0;
			transform.localPosition = originalPos;
		}
	}
}
