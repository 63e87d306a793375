/*
 * Keeps one persistent instance across scene loads and switches a camera on for a short delay,
 * then off again. Blacken enables it and records when to switch back, Update disables it once that
 * time passes, and Start disables it at launch.
 */
using UnityEngine;

public class CameraBlack : MonoBehaviour {

	public static CameraBlack Instance = null;

	public Camera myCam;

	private bool blackened = false;
	public float delay = 0.01f;
	private float timer;

	public void Awake ()
	{
		if (Instance == null) 
		{
			Instance = this;
		} 
		else if (Instance != this) 
		{
			Destroy(gameObject);
		}
		DontDestroyOnLoad(gameObject);
	}

	// Use this for initialization
	void Start () {
		if (myCam == null)
						return;

		Lighten();
	}
	
	// Update is called once per frame
	void Update () {
		if(!blackened)
			return;

		if(Time.time > timer)
		{
			Lighten();
		}
	}

	private void Blacken()
	{
		if (myCam == null)
			return;

		if (blackened)
			return;

		blackened = true;
		timer = Time.time + delay;
		myCam.enabled = true;
	}

	private void Lighten()
	{
		if (myCam == null)
			return;

		blackened = false;
		myCam.enabled = false;
	}
}
