/*
 * Adds every object on the masked layers that enters the sphere trigger as a GameManager target.
 * Start first widens the radius to at least flightHeight plus 30.
 */
using UnityEngine;

public class TargetSeeker : MonoBehaviour {
    public SphereCollider mySphere;
    public LayerMask mask;
    void Start() {
        if (mySphere == null) {
            mySphere = GetComponent<SphereCollider>();
        }
        float min_value = GameManager.Instance.flightHeight + 30f;
        if ( mySphere.radius < min_value) {
            mySphere.radius = min_value;
        }
    }

    void OnTriggerEnter(Collider other) {
        if ((mask.value & 1 << other.gameObject.layer) != 0) {
            GameManager.Instance.AddTarget(other.gameObject);
        }
    }
}
