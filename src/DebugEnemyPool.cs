/*
 * At start, registers every active scene object on layer 9 with the game manager as an enemy
 * target.
 */
using UnityEngine;

public class DebugEnemyPool : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		GameObject[] gos = (GameObject [])
			GameObject.FindObjectsOfType(typeof(GameObject));
		
		foreach(GameObject go in gos)
		{
			if(go.layer == 9)
			{
				if(GameManager.Instance != null)
					GameManager.Instance.AddEnemyTarget(go);
			}
		}
	}
}
