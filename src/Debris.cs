using UnityEngine;

public class Debris : MonoBehaviour {

	public GameObject debris;

	/// <summary>
	/// Debris spawns whenever this object is disabled, including pooled deactivation.
	/// </summary>
	void OnDisable()
	{
		Instantiate(debris, transform.position, Quaternion.identity);
	}
}
