using UnityEngine;

/// <summary>
/// Spawn delays for the SpawnWavesMaster beside it; each NextPattern moves to the next delay,
/// wrapping to the first after the last.
/// </summary>
public class SpawnRate : MonoBehaviour {
	public float[] spawnDelays;
	private int current = -1;

	public void NextPattern() {
		if (spawnDelays == null || spawnDelays.Length < 1) {
			return;
		}
		current++;
		if (current >= spawnDelays.Length) {
			current = 0;
		}
		GetComponent<SpawnWavesMaster>().spawnDelay = spawnDelays[current];
	}
}
