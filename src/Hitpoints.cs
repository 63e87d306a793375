using UnityEngine;

/// <summary>
/// The hp set in the scene is full health, restored whenever the object is enabled. The player
/// is shielded after a hit it survives and GameManager handles its death; anything else
/// explodes, leaves the target lists and is deactivated.
/// </summary>
public class Hitpoints : MonoBehaviour {
	public int hp = 1;
	private int fullHp;

	void Awake() {
		fullHp = hp;
	}

	void OnEnable() {
		Reset();
	}

	public void Reset() {
		hp = fullHp;
	}

	public void GotHit(int damage, string source) {
		if (hp < 1) {
			return;
		}
		hp -= damage;
		if (gameObject.tag == "Player") {
			PlayerShieldTimer shieldTimer = GetComponent<PlayerShieldTimer>();
			if (hp > 0 && shieldTimer != null) {
				shieldTimer.Shield(shieldTimer.shieldTime);
			}
			return;
		}
		if (hp < 1) {
			if (ObjectPooler.current != null) {
				ObjectPooler.current.Explode(transform.position);
			}
			if (GameManager.Instance != null) {
				GameManager.Instance.RemoveEnemyTarget(gameObject);
				GameManager.Instance.RemoveTarget(gameObject);
			}
			gameObject.SetActive(false);
		}
	}
}
