using UnityEngine;

public class ObjectDestroyer : MonoBehaviour {

    public float lifespan = 1.9f;
	public bool randomize = false;
	public bool destroyInGameOver = false;
	private bool isDone;
	
    void OnEnable () {
        if (randomize) {
            // Each enable shortens the stored lifespan again, so repeated reuse keeps reducing it.
            lifespan = Random.Range(lifespan/2f, lifespan);
        }
        // Deactivates rather than destroys, so pooled objects can be reused.
        Invoke("Destroy", lifespan );
	}
	
	void Destroy() {
		this.gameObject.SetActive(false);
	}
	
	void OnDisable() {
		// Cancels pending deactivation so a reused object starts a fresh timer.
		CancelInvoke ();

	}
}
