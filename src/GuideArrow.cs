/*
 * Every frame, moves to followPosition's position and turns to face LookAtPosition.
 */
using UnityEngine;

public class GuideArrow : MonoBehaviour {

	public Transform followPosition;
	public Transform LookAtPosition;

	void Update () {
		transform.position = followPosition.position;
		transform.LookAt(LookAtPosition);
	}
}
