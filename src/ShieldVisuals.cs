/*
 * Each LateUpdate swaps mesh and material together by shield type: above 2 uses slot 2, above 1
 * slot 1, otherwise slot 0, so both arrays need three entries.
 */
using UnityEngine;

public class ShieldVisuals : MonoBehaviour {
	
	public Renderer rendi;
	public Material[] myMaterias;
	public MeshFilter myMesh;
	public Mesh[] shieldMeshes;

	void LateUpdate () {
		if (GameManager.Instance.getActiveShieldType() > 2) {
			myMesh.mesh = shieldMeshes[2];
			rendi.material = myMaterias[2];
		} else if (GameManager.Instance.getActiveShieldType() > 1) {
			myMesh.mesh = shieldMeshes[1];
			rendi.material = myMaterias[1];
		} else {
			myMesh.mesh = shieldMeshes[0];
			rendi.material = myMaterias[0];
		}
	}
}
