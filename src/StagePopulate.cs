/*
 * Pooled map tile that, when the player enters its grid cell, fills free cells within gridSplit
 * cells from the pool and records itself with StagePooler as the latest tile. Checks run about
 * every 0.29 seconds. Tiles too far from the latest tile deactivate, and OnDisable frees their
 * grid cell. On enable, children are reset, alt objects are randomly hidden and special objects
 * follow the time score.
 */
using UnityEngine;

public class StagePopulate : MonoBehaviour {

	public bool starterPiece = false;
	public bool specialEncounter = false;
	public string specialID = "TILE_NAME";
	public bool waitForVisit = false;
	public int waitingTime = 10;
	private float waitingEndsAt;
	private bool visited = false;
	public GameObject[] allChildren;
	public GameObject[] altObjects;
	public GameObject[] specialObjects;
	/// <summary>
	/// One of the four right-angle yaws is picked at random for each new tile.
	/// </summary>
	private int[] kulmat = {90, 180, -90, 0};
	private int specialTimeTreshold = 45;
	private int layerCount = 2;
	private float nextCheckAt = 0.3f; // ei joka framessa!
	private Vector2 myPos = Vector2.zero;
	private Vector2 playerPos = Vector2.zero;

	private bool alreadyDone;
	private bool vapaa;
	private bool menuScreen;
	private bool starterDone;

	void OnEnable () {
		starterDone = false;
		alreadyDone = false;
		nextCheckAt = Time.time + 0.29f;
		visited = false;
		// A waitForVisit tile is not culled until waitingTime seconds pass or the player arrives.
		waitingEndsAt = Time.time + waitingTime;

		if (allChildren.Length > 0) {
			for (int i=0; i<allChildren.Length; i++) {
				allChildren[i].SetActive(true);
			}
		}

		if (altObjects.Length > 0) {
			PerObject();
		}

		// aseta speciaalit objectit aktiivisiksi tai ei
		if (specialObjects.Length > 0) {
			// Decided once per enable: special objects show only when the time score is above 45.
			if (GameManager.Instance != null && GameManager.Instance.getTimeScore() > specialTimeTreshold) { // sekunteja peliä takana
				SpessuObut (true);
			} else {
				SpessuObut (false);
			}
		}

		if (specialEncounter) {
			MyDebug.Log("<color=#00FF33>Special encounter spawned:</color> " + specialID);
		}
	}

	void Start () {
		if (GameManager.Instance == null) {
			menuScreen = true;
		}
	}

	void SpessuObut (bool status) { // aseta speciaalit karttaobjectit
		if (specialObjects != null) {
			if (specialObjects.Length > 0) {
				for (var i=0; i<specialObjects.Length; i++) {
					if (specialObjects[i] != null) {
						specialObjects[i].SetActive (status); // aktivaattori
					}
				}
			}
		}
	}

	void OnDisable () {
		// poista gridpoint
		StagePooler.current.RemoveGridPoint(new Vector2(transform.position.x, transform.position.z));

		alreadyDone = false;
	}

	void Update () {
		// A starter tile populates on its first Update wherever the player is, even on a menu
		// screen.
		if (starterPiece) {
			if (!starterDone) {
				PlayerArrived();
				starterDone = true;
			}
		}
		if (menuScreen) {
			return;
		}
		if (GameManager.Instance != null) {
			if (GameManager.Instance.isGameOver() == true) {
				return; // jos game over, ei tehä shaibaa
			}
		}

		if (Time.time > nextCheckAt) {
			DoCheck();
			nextCheckAt = Time.time + 0.29f;
		}
	}

	void DoCheck () {
		if (!starterPiece) {
			if (waitForVisit == true && visited == false) {
				if (Time.time > waitingEndsAt) {
					// Counting the tile as visited lets the distance cull below run on the next check;
					// OnEnable clears it again for a reused tile.
					visited = true; // aktivoi tästä taaksepäin prosessointi
				}

			} else {
				// die being too far away
				myPos.x = transform.position.x;
				myPos.y = transform.position.z;
				playerPos = StagePooler.current.getLatestTileLocation();
				Vector2 distanceVec = playerPos - myPos;
				float sqrLen = distanceVec.sqrMagnitude;
				// The distance is squared and measured to the latest tile location, not to the
				// player.
				if (sqrLen > StagePooler.current.haivytysEtaisyysPow()) {
					Destroy();
				}
			}
		}

		
		
		// Arrival populates once; leaving clears alreadyDone, so re-entering fills any cells freed
		// in the meantime.
		if (alreadyDone == false) {
			if (IsPlayerInside()) {
				PlayerArrived();
			}
		}
		if (alreadyDone == true) {
			if (IsPlayerInside()) {
			} else {
				PlayerLeft();
			}
		}
	}

	bool IsPlayerInside () {
		// Grid sizes are passed as int below, so this halving truncates, e.g. 25 gives 12; the
		// bounds are strict, so a player exactly on an edge counts as outside.
		float top = transform.position.z + StagePooler.current.getGridSize()/2;
		float btm = transform.position.z - StagePooler.current.getGridSize()/2;
		float left = transform.position.x - StagePooler.current.getGridSize()/2;
		float right = transform.position.x + StagePooler.current.getGridSize()/2;

		if (GameManager.Instance.getPlayerPos().z > btm &&
			GameManager.Instance.getPlayerPos().z < top &&
			GameManager.Instance.getPlayerPos().x > left &&
			GameManager.Instance.getPlayerPos().x < right) {
			// palikka aktivaattori
			return true;
		}
		return false;
	}

	void PlayerArrived () {
		if (alreadyDone) {
			return;
		}
		alreadyDone = true;
		visited = true;

		int tilesVisited = 0;
		// viimeisimmän kierroksen koordinaatti
		StagePooler.current.LatestTileVisited(transform.position.x, transform.position.z);

		// Loops over a (2s+1) by (2s+1) block around the tile, e.g. gridSplit 1 checks nine
		// offsets including (0,0).
		for (int x=-StagePooler.current.gridSplit(); x<=StagePooler.current.gridSplit(); x++) {
			for (int z=-StagePooler.current.gridSplit(); z<=StagePooler.current.gridSplit(); z++) {
				Tarkista (x*StagePooler.current.getGridSize(), 
				          z*StagePooler.current.getGridSize() 
				          );
				// vapaa is a shared field that Tarkista sets just before this test.
				if (vapaa == true) {
					Create (x*StagePooler.current.getGridSize(), 
						        z*StagePooler.current.getGridSize() 
						        );
							tilesVisited++;
				}
			}
		}
	}

	void PlayerLeft () {
		alreadyDone = false;
	}

	void Tarkista (int x, int z) {
		Vector2 check = new Vector2(transform.position.x+x, transform.position.z+z);
		vapaa = !StagePooler.current.isTaken(check);
	}

	void Create (int x, int z) {
		GameObject newStage = StagePooler.current.GetStagePiece();
		// A null piece leaves the cell unregistered, so a later arrival can try it again.
		if (newStage == null) {
			return;
		}
		newStage.transform.position = transform.position +	new Vector3(x, 0, z);
		// Resetting the rotation first stops the random yaw from stacking on a reused piece's old
		// rotation.
		newStage.transform.rotation = Quaternion.identity;

		newStage.transform.Rotate(Vector3.up * kulmat[Random.Range(0, kulmat.Length)]);

		// Activation runs the new tile's OnEnable before its grid point is registered and before
		// it is renamed.
		newStage.SetActive(true); // asettaa myös aktiiviseksi

		// Casting truncates to cell indices, e.g. x 75 with grid 25 gives 3.
		int readableX = (int)(newStage.transform.position.x / StagePooler.current.getGridSize());
		int readableZ = (int)(newStage.transform.position.z / StagePooler.current.getGridSize());

		string newName = "stage_" + readableX + "_" + readableZ;

		StagePooler.current.AddGridPoint(new Vector2(newStage.transform.position.x, newStage.transform.position.z));
		newStage.name = newName;
	}

	void PerObject () {
		if (altObjects == null) {
			return;
		}
		if (altObjects.Length < 1) {
			return;
		}

		for (int i=0; i<altObjects.Length; i++) {
			// Each alt object is hidden with even odds; none is re-shown here.
			if (Random.value < 0.5f) {
				altObjects[i].SetActive(false);
			}
		}
	}

	void Destroy () {
		// Deactivates rather than destroys, which fires OnDisable and frees the grid cell.
		this.gameObject.SetActive(false);
	}
}
