/*
 * Quit closes the app, turning automatic login off when no user is authenticated; Cancel loads the
 * title scene.
 */
using UnityEngine;

public class ConfirmExit : MonoBehaviour {

	public void Quit()
	{
		if (GPManager.Instance != null) {
			if(!GPManager.Instance.IsUserAuthenticated()){
				PlayerPrefs.SetInt ("CancelAutomaticLogin", 1);
			}
		}
		Application.Quit ();
	}

	public void Cancel()
	{
		Debug.Log ("cancel");
        MySceneLoader.LoadLevel ("title");
	}
}
