using UnityEngine;

public class CurrentVisibility : MonoBehaviour {
	
	[SerializeField]private bool firstTimeSeen = false;
	private float secondsBeenNotVisible = 0.0f;

	public bool removeNotVisible = false;
	public float removeAfter = 4f;

	public bool isVisible = false;

	public bool doDebug = false;

	private float birthTime = 999f;
	
	// Update is called once per frame
	void Update () {
		// Invisibility time is only counted when removal is enabled and after the object was seen
		// once; the object is removed once it has been out of view longer than removeAfter.
		if(!removeNotVisible)
			return;
		
		if(firstTimeSeen)
		{
			if(!isVisible)
			{
				secondsBeenNotVisible += Time.deltaTime;
				if(secondsBeenNotVisible > removeAfter)
				{
					Reset();
					gameObject.SetActive(false);
				}
			}
		}
	}
	
	void OnEnable()
	{
		// Pooled objects restart their visibility tracking each time they are enabled.
		birthTime = Time.time;
		Reset();
	}

	void OnBecameVisible()
	{
		secondsBeenNotVisible = 0.0f;
		isVisible = true;
		firstTimeSeen = true;
		
		if(doDebug)
			Debug.Log("<color=#FFFF00FF>"+gameObject.name+" became visible</color>");
	}
	
	void OnBecameInvisible()
	{
		isVisible = false;
		
		if(doDebug)
			Debug.Log("<color=#FF00FFFF>"+gameObject.name+" became invisible</color>");
		
		// Removal is also checked in Update, while the time out of view is counted.
		if(removeNotVisible && firstTimeSeen)
		{
			if(secondsBeenNotVisible > removeAfter)
			{
				Reset();
				gameObject.SetActive(false);
			}
		}
	}
	
	private void Reset()
	{
		firstTimeSeen = false;
		secondsBeenNotVisible = 0.0f;
	}
}
