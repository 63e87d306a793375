/*
 * On start, applies one explosion impulse, centred yOffset above this object, to the Rigidbody of
 * each collider in mask within radius; nothing runs after that.
 */
using UnityEngine;

public class AddExplosionForce : MonoBehaviour
{
    public float radius = 5.0f;
    public float power = 10.0f;
    public LayerMask mask;
    public ForceMode forceMode;
    public float yOffset;

    // Use this for initialization
    void Start()
    {
        Vector3 explosionPos = transform.position + Vector3.up * yOffset;
        Collider[] hits = Physics.OverlapSphere(explosionPos, radius, mask);
        foreach (Collider hit in hits)
        {
            Rigidbody rb = hit.GetComponent<Rigidbody>();
            if (rb != null)
                rb.AddExplosionForce(power, explosionPos, radius, 3.0f, forceMode);
        }
    }
}
