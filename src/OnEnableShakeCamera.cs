/*
 * Shakes the camera through GameManager each time this object is enabled.
 */
using UnityEngine;

public class OnEnableShakeCamera : MonoBehaviour
{
    void OnEnable()
    {
        GameManager.Instance.ShakeCamera();
    }
}
