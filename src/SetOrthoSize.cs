/*
 * Copies GeneralManager's currentOrtho into the camera's orthographic size each frame, doing
 * nothing while no manager exists.
 */
using UnityEngine;

public class SetOrthoSize : MonoBehaviour {

	private Camera myCam;

	void Awake () {
		myCam = GetComponent<Camera>();
	}

	void Update () {
		ScreenOrientation();
	}

	void ScreenOrientation () {
		if (GeneralManager.Instance != null) {
				myCam.orthographicSize = GeneralManager.Instance.currentOrtho();
		}
	}
}
