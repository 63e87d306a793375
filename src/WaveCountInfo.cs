/*
 * Shows GeneralManager's wave count text, refreshed every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class WaveCountInfo : MonoBehaviour {
	public Text info;
	void Start () {
		info.text = string.Empty;
	
	}
	
	void Update() {
		info.text = GeneralManager.Instance.WaveCountInfo();
	
	}
}
