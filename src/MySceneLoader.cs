using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Every scene change passes the loader scene "blank", whose BlankLoader loads the stored
/// NextLevel.
/// </summary>
public static class MySceneLoader {
	public static void LoadLevel(string name) {
		PlayerPrefs.SetString("NextLevel", name);
		SceneManager.LoadScene("blank");
	}

	/// <summary>
	/// Entering the title scene puts the menu in the Title phase.
	/// </summary>
	public static void LoadLevelDirectly(string name) {
		if (name == "title" && GeneralManager.Instance != null) {
			GeneralManager.Instance.ChangeMenu(MenuPhase.Title);
		}
		SceneManager.LoadScene(name);
	}

	public static string loadedLevelName() {
		return SceneManager.GetActiveScene().name;
	}
}
