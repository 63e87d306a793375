using UnityEngine;

public class ObjectDestroyer : MonoBehaviour {

    public float lifespan = 1.9f;
	public bool randomize = false;
	public bool destroyInGameOver = false;
	private bool isDone;
	
    void OnEnable () {
        float wait = lifespan;
        if (randomize) {
            // Each enable draws a fresh time from the set lifespan, which itself stays unchanged.
            wait = Random.Range(lifespan/2f, lifespan);
        }
        // Deactivates rather than destroys, so pooled objects can be reused.
        Invoke("Destroy", wait );
	}
	
	void Destroy() {
		this.gameObject.SetActive(false);
	}
	
	void OnDisable() {
		// Cancels pending deactivation so a reused object starts a fresh timer.
		CancelInvoke ();

	}
}
