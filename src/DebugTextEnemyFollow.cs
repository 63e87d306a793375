using UnityEngine;
using UnityEngine.UI;

public class DebugTextEnemyFollow : MonoBehaviour {
	
	private Text myText;

	// Use this for initialization
	void Start () {
		myText = GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update () {
		// Refreshed every frame to match the setting changed by the toggle button.
		myText.text = "ENEMIES\nFOLLOW:\n" + HeliSettings.enemyFollowPlayer;
	}
}
