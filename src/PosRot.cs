/*
 * Bundles a position and a rotation into one mutable object.
 */
using UnityEngine;

public class PosRot {

	public Vector3 pos;
	public Quaternion rot;

	public PosRot (Vector3 position, Quaternion rotation) {
		pos = position;
		rot = rotation;
	}
}
