/*
 * Spawns six clones of prefab and orbits the active ones each frame around a centre point. That
 * point is the player position at start, or every frame when follow is set. Once no clone is
 * active, lifespan has passed or the game is over, it destroys the clones and itself.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 * SELITYS:
 * pora kiertää superornpan ympärillä
 * välit homogeeniset
 * */

public class Satellites : MonoBehaviour {

	public GameObject prefab;
	private List<GameObject> tinyFuckers;
	
	private int count = 6;
	private float offset;
	public float radius = 10;
	private float minimumRadius = 35f;
	private float radiusGrowth = -4;
	private float padding = 0.35f;
	private Vector3 wantedOrigo = Vector3.zero;
	private float xPos;
	private float zPos;
	[SerializeField]
	private int aliveCount;
	private int totalCount;
	private float lapSpeed = 3;
	private float ringLength = 10;
	private bool turn;
	public bool follow;
	private bool allDead;
	private float birthTime;
	public float lifespan = 20;
	private float deathTime = 9999;

	private float myAngle;

	void Awake () {
		birthTime = Time.time;
		tinyFuckers = new List<GameObject>();

		// suodin listaa, joka elää oman elämänsä
		for (int i=0; i<count; i++) {
			GameObject cloned = Instantiate(prefab);
			cloned.name = "satellite_" + i;
			tinyFuckers.Add(cloned);
		}

		totalCount = count;

		// Radius is forced to at least 35, e.g. the default 10 becomes 35.
		if (radius < minimumRadius) {
			radius = minimumRadius;
		}
	}

	void Start () {
		if (GameManager.Instance != null) {
			wantedOrigo = GameManager.Instance.getPlayerPos();
			wantedOrigo.y = GameManager.Instance.flightHeight;
		}
		// With a lifespan of zero or less, deathTime stays at 9999.
		if (lifespan > 0) {
			deathTime = Time.time + lifespan;
		}
	}

	void Update () {
		if (allDead) {
			return;
		}

		offset = 0;
		aliveCount = 0;
		if (follow) {
			wantedOrigo = GameManager.Instance.getPlayerPos();
		}

		foreach (GameObject gTemp in tinyFuckers) {
			if (gTemp.activeSelf == true) {
			 	// Neighbours differ by 0.35 in offset; times lapSpeed 3 that gives 1.05 radians,
			 	// so six satellites spread nearly evenly round the circle.
			 	xPos = Mathf.Sin((offset + Time.time + birthTime) * lapSpeed) * radius;
				zPos = Mathf.Cos((offset + Time.time + birthTime) * lapSpeed) * radius;
		
				gTemp.transform.position = wantedOrigo + new Vector3(xPos, 0, zPos);
			
				aliveCount++;
			}
			// Offset drops for inactive clones too, so the survivors keep their spacing.
			offset -= padding;
		}

		KillCheck();
	}
	
	void KillCheck () {
		if (aliveCount <= 0 ||
		    Time.time > deathTime ||
		    (GameManager.Instance != null && GameManager.Instance.isGameOver() == true)) {

			allDead = true;
			DestroySatellites();
		}
	}

	void DestroySatellites () {
		foreach (GameObject gTemp in tinyFuckers) {
			Destroy(gTemp);
		}
		Destroy(this.gameObject);
	}
}
