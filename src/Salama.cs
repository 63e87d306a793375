/*
 * Draws a jagged line from this object to a target for the time given to Strike. The line has nine
 * vertices, and its inner points get precomputed random offsets that are reshuffled every 0.05
 * seconds.
 */
using UnityEngine;

public class Salama : MonoBehaviour {

	public LineRenderer lineRenderer;

	public float maxAmplitude = 3.5f;
	private float updateLightningAt;
	private float freq = 0.05f; // 20 hz
	private int count = 9;
	private Vector3[] randomPos;
	private int randomPosCount = 9;
	public Transform a;
	public Transform b;
	private int posIndex;
	private float endsAt;
	
	void OnEnable () {
		a = transform;
		if (lineRenderer == null) {
			Debug.Log("lineRenderer missing");
			Destroy(this);
		}
		CreateRandomPositions();

		// Vahvistin
		if (b != null) {
			UpdateLine();
		}
	}
	
	void CreateRandomPositions () {
		randomPos = new Vector3[randomPosCount];
		for (int i=0; i<randomPosCount; i++) {
			randomPos[i] = Random.insideUnitSphere * maxAmplitude;
		}
	}

	public void Strike (Transform tgt, float duration) {
		// Only stores the target and end time; Update redraws the line each frame until endsAt.
		b = tgt;
		endsAt = Time.time + duration;
	}
	
	void UpdateLine()
	{
		lineRenderer.SetVertexCount(count);
		Vector3 diff = b.position - a.position;
		
		lineRenderer.SetPosition(0, a.position);
		for (int i=1; i <count -1; i++) {
			// Inner vertex i sits i/9 of the way from a to b plus the next cycled offset, e.g.
			// vertex 1 at one ninth; vertex 8 is pinned to b.
			lineRenderer.SetPosition(i, a.position + diff*i/count + randomPos[posIndex]);
			posIndex++;
			if (posIndex >= randomPosCount) {
				posIndex = 0;
			}
		}
		lineRenderer.SetPosition(count-1, b.position);

		// randomize
		if (Time.time > updateLightningAt) {
			randomPos = MyUtils.shuffledVectors(randomPos);
			updateLightningAt = Time.time + freq;
		}	

		lineRenderer.enabled = true;
	}

	void Update () {
		if (endsAt > Time.time) {
			UpdateLine();
		} else {
			lineRenderer.enabled = false;
		}
	}

}
