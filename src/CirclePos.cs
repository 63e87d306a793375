/*
 * Places this object at the flight height on a circle of the given radius around the player. It
 * steps through 24 shuffled angles fifteen degrees apart and reshuffles after each full pass.
 * NextPos can also turn the object to face the player.
 */
using UnityEngine;
using Random=UnityEngine.Random;

public class CirclePos : MonoBehaviour {

	private int x = 0;
	
	public bool lookAtOrigo = true;
	public int radius = 110;
	
	private int[] rotations = new int[] {0, 15, 30, 45, 60, 75, 90, 105, 120, 135, 150, 165, 180, 195, 210, 225, 240, 255, 270, 285, 300, 315, 330, 345 };
	
	// Use this for initialization
	void Start () {
		Vector3 v = transform.position;
		v.y = GameManager.Instance.flightHeight;
		transform.position = v;
		Shuffle();
	}
	
	public void NextPos()
	{
		int r1 = rotations[x];
		
		x++;
		if(x >= rotations.Length)
		{
			x = 0;
			Shuffle();
		}
		
		Quaternion rotation = Quaternion.Euler(0, r1, 0);
		// Angle 90 gives direction (1,0,0), so the object lands radius units along world x from
		// the player.
		Vector3 direction = rotation * Vector3.forward;
		Vector3 pos = GameManager.Instance.getPlayerTransform().position + direction * radius;
		
		Vector3 rot = GameManager.Instance.getPlayerTransform().position - pos;

		transform.position = pos;
		
		if(lookAtOrigo)
			transform.rotation = Quaternion.LookRotation (rot, transform.up);
	}
	
	private void Shuffle()
	{
		for(int i = 0; i < rotations.Length; i++)
		{
			int tempValue = rotations[i];
			int newIndex = Random.Range(i, rotations.Length);
			rotations[i] = rotations[newIndex];
			rotations[newIndex] = tempValue;
		}
	}
}
