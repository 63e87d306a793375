/*
 * Turns the player around the world up axis when Steer is called and rolls the mesh into the turn.
 * On frames without steering, Update eases the mesh back to level at double tilt speed, because
 * LateUpdate clears inputFed after each frame.
 */
using UnityEngine;

public class PlayerSteer : MonoBehaviour
{
    Transform myTransform;
    public Transform mesh;
    bool inputFed;
    float steerInput;
    public float tiltAngle = 15.0f;
    float tiltSpeed = 3.0f;


    // Use this for initialization
    void Start()
    {
        myTransform = GetComponent<Transform>();
    }

    void Update()
    {
        if (!inputFed)
        {
            mesh.localRotation = Quaternion.Slerp(mesh.localRotation, Quaternion.identity, Time.deltaTime * tiltSpeed * 2);
        }
    }

    void LateUpdate()
    {
       inputFed = false;
    }

    public void Steer(float rotDir, float rotSpeed)
    {
        inputFed = true;
        // Turns rotDir * rotSpeed degrees per second, such as 220 with rotDir 1.
        myTransform.Rotate(rotDir * Vector3.up * Time.deltaTime * rotSpeed, Space.World);
        Tilting(rotDir);
    }

    private void Tilting(float rotDir)
    {
        // rotDir 1 targets a roll of -15 degrees.
        float angle = -rotDir * tiltAngle;
        Quaternion target = Quaternion.Euler(0, 0, angle);
        // Dampen towards the target rotation
        mesh.localRotation = Quaternion.Slerp(mesh.localRotation, target, Time.deltaTime * tiltSpeed);

    }
}
