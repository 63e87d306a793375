/*
 * Builds ten random offsets on enable and steps through them every freq seconds, placing the
 * object at its rest position plus the current offset and wrapping back to the first. With freq
 * 0.05 that is twenty steps a second.
 */
using UnityEngine;

public class SimpleShake : MonoBehaviour {
	
	private Vector3 originalPos;
	public float freq = 0.05f; // 20 hz
	public float maxAmplitude = 3f;
	private float updateLightningAt;
	private Vector3[] randomPos;
	private int posCount = 10;
	private int posIndex;
	
	void OnEnable () {
		// Rest position is captured on each enable; OnDisable puts the object back there.
		originalPos = transform.localPosition;
		
		CreateRandomPositions();
	}

	void OnDisable () {
		transform.localPosition = originalPos;
	}
	
	void Update () {
		if (Time.time > updateLightningAt) {
			ShakeMe();
		}
	}

	void CreateRandomPositions () {
		randomPos = new Vector3[posCount];
		for (int i=0; i<posCount; i++) {
			randomPos[i] = Random.insideUnitSphere * maxAmplitude;
		}
	}
	
	public void ShakeMe () {
		// random ja pre-buildattu
		transform.localPosition = originalPos + randomPos[posIndex];
		posIndex++;
		if (posIndex >= randomPos.Length) {
			posIndex = 0;
		}
		
		// Calling this from outside also delays the next automatic step by freq.
		updateLightningAt = Time.time + freq;
	}
}
