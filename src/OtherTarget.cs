/*
 * Keeps this object among GameManager's secondary targets while it is active.
 */
using UnityEngine;

public class OtherTarget : MonoBehaviour
{
    void OnEnable()
    {
        GameManager.Instance.AddSecondaryTarget(gameObject);
    }

    void OnDisable()
    {
        GameManager.Instance.RemoveSecondaryTarget(gameObject);
    }
}
