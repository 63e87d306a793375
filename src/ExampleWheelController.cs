/*
 * Spins a wheel rigidbody with the up and down arrow keys and feeds its spin rate into a
 * material's _MotionAmount, for a motion-vector shader to display.
 */
using UnityEngine;

public class ExampleWheelController : MonoBehaviour {

    public float acceleration;
    public Renderer motionVectorRenderer;
    private Rigidbody m_Rigidbody;

    static class Uniforms
    {
        internal static readonly int _MotionAmount   = Shader.PropertyToID("_MotionAmount");
    }

    private void Start() {
        m_Rigidbody = GetComponent<Rigidbody>();
        // Lets the wheel spin up to 100 rad/s, well above the rigidbody's default cap.
        m_Rigidbody.maxAngularVelocity = 100f;
    }

    private void Update() {

        if (Input.GetKey(KeyCode.UpArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(-1f * acceleration, 0, 0), ForceMode.Acceleration);
        else if (Input.GetKey(KeyCode.DownArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(1f * acceleration, 0, 0), ForceMode.Acceleration);

        // Example: a spin of -20 rad/s about x gives 0.2; anything beyond ±25 rad/s is clamped to
        // ±0.25.
        var motionAmount = -m_Rigidbody.angularVelocity.x / 100f;

        if (motionVectorRenderer)
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(motionAmount, -0.25f, 0.25f));
    }
}
