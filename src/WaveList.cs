using UnityEngine;

/// <summary>
/// One wave of SpawnWavesMaster: its enemies in spawn order.
/// </summary>
[System.Serializable]
public class WaveList {
	public GameObject[] enemyPrefab;
}
