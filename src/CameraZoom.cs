/*
 * Snaps all listed cameras to targetOrtho at start if the game is already over. After a won game,
 * it eases their orthographic size toward stageClearOrtho each frame.
 */
using UnityEngine;

public class CameraZoom : MonoBehaviour {
	
	public Camera[] cameras;

	public float targetOrtho = 200f;
	public float zoomSpeed = 0.8f;

	public float stageClearOrtho = 50f;

	// Use this for initialization
	void Start () {
		if (GameManager.Instance.isGameOver ()) {
			foreach(Camera cam in cameras)
				cam.orthographicSize = targetOrtho;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (GameManager.Instance.isGameOver ()) {
			if(GameManager.Instance.didPlayerWon())
			{
				foreach(Camera cam in cameras)
					cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, stageClearOrtho, Time.deltaTime * zoomSpeed);
			}
		}
	}
}
