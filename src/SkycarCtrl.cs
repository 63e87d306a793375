/*
 * Sets the rigidbody's velocity once at start, along myTransform's forward axis.
 */
using UnityEngine;

public class SkycarCtrl : MonoBehaviour {

	public Transform myTransform;
	public Rigidbody rb;
	public float speed = 20;

	void Start () {
		rb.velocity = myTransform.forward * speed;
	}
}
