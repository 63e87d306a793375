/*
 * Shows, every frame, the name GeneralManager gives for the current stage index.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageTitleName : MonoBehaviour {
	public Text info;
	void Start () {
		info.text = string.Empty;
	
	}

	void Update() {
		info.text = GeneralManager.Instance.getStageName(GeneralManager.Instance.getCurrentStageIndex());

	}
}
