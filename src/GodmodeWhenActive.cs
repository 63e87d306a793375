using UnityEngine;

/// <summary>
/// Godmode lasts exactly as long as this object stays enabled.
/// </summary>
public class GodmodeWhenActive : MonoBehaviour {

	void OnEnable () {
		GameManager.Instance.ToggleGodmode(true);
	}

	void OnDisable () {
		GameManager.Instance.ToggleGodmode(false);
	}
}
