/*
 * Declares a component that only holds a layer mask.
 */
using UnityEngine;

public class EnemySeeker : MonoBehaviour {
	public LayerMask mask;
}
