/*
 * Holds one static flag, readable and writable from anywhere, starting true.
 */
using UnityEngine;

public static class HeliSettings {
	public static bool enemyFollowPlayer = true;
}
