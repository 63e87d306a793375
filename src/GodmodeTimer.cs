/*
 * Each time this object is enabled, GameManager gets godmode for duration seconds.
 */
using UnityEngine;

public class GodmodeTimer : MonoBehaviour {

	public float duration = 2f;

	void OnEnable () {
		GameManager.Instance.AddGodmode(duration);
	}


}
