using UnityEngine;

/// <summary>
/// Godmode lasts exactly as long as this object stays enabled.
/// </summary>
public class GodmodeWhenActive : MonoBehaviour {

	void OnEnable () {
		// An end time that never comes, so GameManager's godmode timer does not cancel it.
		GameManager.Instance.AddGodmode(Mathf.Infinity);
	}

	void OnDisable () {
		GameManager.Instance.ToggleGodmode(false);
	}
}
