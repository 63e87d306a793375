/*
 * Serializable pair of a GameObject and an integer health, editable in the Inspector.
 */
using UnityEngine;

[System.Serializable]
public class SubGO {
	public GameObject obj;
	public int health;
}
