/*
 * Each LateUpdate picks a texture by shield type: above 2 uses slot 2, above 1 slot 1, otherwise
 * slot 0.
 */
using UnityEngine;

public class ShieldTexture : MonoBehaviour {
	public Renderer rendi;
	public Texture2D[] myTextures;
	
	void LateUpdate () {
		if (GameManager.Instance.getActiveShieldType() > 2) {
			rendi.material.mainTexture = myTextures[2];
		} else if (GameManager.Instance.getActiveShieldType() > 1) {
			rendi.material.mainTexture = myTextures[1];
		} else {
			rendi.material.mainTexture = myTextures[0];
		}
	}

}
