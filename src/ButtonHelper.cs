/*
 * Routes UI button presses to shared singleton managers: scene changes, retry, helicopter
 * browsing, unlock and reset actions, a rewarded-video continue, an enemy-follow toggle, and
 * sign-in or leaderboard calls. Several handlers first check the manager instance for null and do
 * nothing without it. UpdateMesh keeps the helicopter preview in step, running at Start and after
 * each BrowseHeli.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class ButtonHelper : MonoBehaviour {

	public GameObject[] meshes;

	// Use this for initialization
	void Start () {
		UpdateMesh();
	}
	
	public void Mute()
	{

	}

	public void Retry()
	{
		GeneralManager.Instance.Retry();
	}

	public void RemoveGameManager()
	{
		if(GameManager.Instance != null)
		{
			Destroy(GameManager.Instance.gameObject);
		}
	}

	public void GoTo(string dest)
	{
        if(SoundManager.Instance != null)
        {
            SoundManager.Instance.PlayAmbient(false);
        }

		GeneralManager.Instance.GoTo (dest);
	}

	public void BrowseHeli(int dir)
	{
		GeneralManager.Instance.BrowseHeli (dir);
		UpdateMesh ();
	}

	private void UpdateMesh()
	{
		// With zero or one mesh there is nothing to switch, so active states are left untouched.
		if (meshes == null || meshes.Length <= 1)
			return;

		foreach (GameObject go in meshes)
			if (go != null)
				go.SetActive (false);
		
		int d = GeneralManager.Instance.getChosenHeli ();
		// An out-of-range choice, say 5 with three meshes, falls back to the first mesh.
		if (d >= meshes.Length || d < 0) {
			d = 0;
		}

		if (meshes [d] != null) {
			meshes [d].SetActive (true);
		}
	}

	public void UnlockEverything()
	{
		if(GeneralManager.Instance){
			GeneralManager.Instance.DebugAddAllPowerups();
		}
	}

	public void ResetUnlocks()
	{
		if(GeneralManager.Instance){
			GeneralManager.Instance.ResetUnlocks();
		}
	}

	public void ResetEverything()
	{
		if(GeneralManager.Instance){
			GeneralManager.Instance.HardReset();
		}
	}

	public void RewardedAd()
	{
		Dictionary<string,object> hashtable = new Dictionary<string,object>();
		// Stage name and current wave are logged as the ContinueClicked event before the rewarded
		// video is shown.
		hashtable.Add("Stage", GeneralManager.Instance.getStageName(GeneralManager.Instance.getCurrentStageIndex()));
		hashtable.Add("Wave", GameManager.Instance.getCurrentWave());
		Analytics.CustomEvent ("ContinueClicked", hashtable);
		MainosManager.Instance.ShowRewardBasedVideo ();
	}
	
	public void ToggleEnemyFollow()
	{
		HeliSettings.enemyFollowPlayer = !HeliSettings.enemyFollowPlayer;
	}

	public void SignIn()
	{
		if (GPManager.Instance != null) {
			SoundManager.Instance.MenuClick();
			GPManager.Instance.SignIn();
		}
	}

	public void SignOut()
	{
		if (GPManager.Instance != null) {
			SoundManager.Instance.MenuClick();
			GPManager.Instance.SignOut();
		}
	}

	public void ShowLeaderboards()
	{
		if (GPManager.Instance != null) {
			SoundManager.Instance.MenuClick();
			GPManager.Instance.GPShowLeaderboardUI();
		}
	}
}
