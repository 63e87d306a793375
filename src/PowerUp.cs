/*
 * Pooled pickup that expires after lifespan seconds, blinking during the final blinkDuration, and
 * is drawn to the player once near. OnEnable restarts its timers, so a reused pickup starts fresh.
 */
using UnityEngine;

public class PowerUp : MonoBehaviour {

	public float lifespan = 6f;
	public Renderer rendi;
	private bool warning = false;
	private float blinkDuration = 2f;
	public Blinky blinker;
	/// <summary>
	/// This is a squared distance, so the pull starts within about 42.4 units.
	/// </summary>
	private float magnetSqrDist = 1800f;
	private int moveSpeed = 50;
	private bool magnetActivated = false;
	private float magnetTime = 0.1f;

	void OnEnable () {
		magnetActivated = false;
		CancelInvoke();
		warning = false;
		blinker.enabled = false;
		rendi.enabled = true;
		Invoke("Warning", lifespan-blinkDuration);
		Invoke("Remove", lifespan);
	}

	void Update () {
		blinker.enabled = warning;

		Magnet();
	}

	void Magnet () {
		if (magnetActivated) {
			// The lerp factor rises from 0.1 to 0.35 over about a quarter second, closing a
			// growing share of the remaining gap each frame.
			transform.position = Vector3.Lerp(transform.position, GameManager.Instance.getPlayerPos(), magnetTime);

			if (magnetTime < 0.35f) {
				magnetTime += Time.deltaTime;
			} else {
				// final pickup if still alive
				if (GameManager.Instance.isGameOver() == false) {
					Pickup();
				}
				// During game over the factor stays at 1, pinning the item on the player without a
				// pickup.
				magnetTime = 1f;
			}
		} else {
			Vector3 distanceVec = GameManager.Instance.getPlayerPos() - transform.position;
			float sqrLen = distanceVec.sqrMagnitude;
			if (sqrLen < magnetSqrDist) {
				magnetActivated = true;
				magnetTime = 0.1f;
			}
		}
	}

	void Warning () {
		warning = true;
	}

	void Pickup () {
		GameManager.Instance.PowerupPicked(transform.position);
		Remove();
	}

	public void Remove () {
		warning = false;
		magnetActivated = false;
		magnetTime = 0.1f;
		this.gameObject.SetActive(false);
	}

	void OnDisable () {
		CancelInvoke();
		warning = false;
	}
}
