using UnityEngine;

public class DebugInputRotate : MonoBehaviour {
	
	private float rotSpeed = 140f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Horizontal axis turns the object about world up at rotSpeed degrees per second.
		transform.Rotate (Input.GetAxis("Horizontal") * Vector3.up * Time.deltaTime * rotSpeed);
	}
}
