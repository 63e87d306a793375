/*
 * Each frame, copies the player's position at a fixed height. Depending on the three follow flags,
 * it can also copy the player's rotation and apply the player's velocity to the given rigidbody.
 */
using UnityEngine;

public class FollowPlayer : MonoBehaviour {

	public bool followPosition = true;
	public bool followRotation = false;
	public bool followVelocity = false;
	
	public Rigidbody rb;

	public float heightLayer = 74f;
	
	private Vector3 wantedPos = Vector3.zero;

	// Update is called once per frame
	void Update () 
	{
		if(followPosition)
		{
			wantedPos = GameManager.Instance.getPlayerPos();
			wantedPos.y = heightLayer;
			transform.position = wantedPos;
		}
			
		if(followRotation)
			transform.rotation = GameManager.Instance.getPlayerTransform().rotation;
		
		if(followVelocity)
			rb.velocity = GameManager.Instance.getPlayerVelocity();
		
		
	}
}
