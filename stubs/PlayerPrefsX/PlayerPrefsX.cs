// Stand-in for PlayerPrefsX (a PlayerPrefs helper script): a bool kept as int 1/0 under the same key in PlayerPrefs; a missing key reads false.
using UnityEngine;

public static class PlayerPrefsX {
	public static bool GetBool(string name) {
		return PlayerPrefs.GetInt(name) == 1;
	}

	public static void SetBool(string name, bool value) {
		PlayerPrefs.SetInt(name, value ? 1 : 0);
	}
}
