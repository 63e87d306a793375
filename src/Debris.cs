using UnityEngine;

public class Debris : MonoBehaviour {

	public GameObject debris;

	/// <summary>
	/// Debris spawns whenever this object is disabled, including pooled deactivation, but not when
	/// its scene is unloaded.
	/// </summary>
	void OnDisable()
	{
		if (!gameObject.scene.isLoaded)
			return;
		Instantiate(debris, transform.position, Quaternion.identity);
	}
}
