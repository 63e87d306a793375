/*
 * Moves the object forward at forwardSpeed each frame. When sidewaysSpeed is positive, Start first
 * shifts the object left by half of sidewaysSize, and Update adds a sideways step that follows the
 * sine of the object's age times sidewaysSpeed, scaled by sidewaysSize.
 */
using UnityEngine;

public class TestMover : MonoBehaviour {
    private float birthTime;
    public float forwardSpeed = 10f;
    public float sidewaysSpeed = 1f;
    public float sidewaysSize = 15f;

    void Start() {
        birthTime = Time.time;
        if (sidewaysSpeed > 0f) {
            transform.Translate(-Vector3.right * sidewaysSize / 2.0f);
        }
    }

    void Update() {
        transform.Translate(Vector3.forward * Time.deltaTime * forwardSpeed);
        if (sidewaysSpeed > 0f) {
            
            transform.Translate(Vector3.right * Time.deltaTime * Mathf.Sin((Time.time - birthTime) * sidewaysSpeed)* sidewaysSize);
        }
        Debug.DrawRay(transform.position, transform.forward*forwardSpeed, Color.green);
    }
}
