using UnityEngine;
using UnityEngine.UI;

public class ButtonMissiles : MonoBehaviour {

	public Image myImage;
	public Button myButton;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Both the image and the button follow missile readiness every frame, so the button is
		// hidden and unclickable while not ready.
		myImage.enabled = GameManager.Instance.MissilesReady();
		myButton.enabled = GameManager.Instance.MissilesReady();
	}
}
