/*
 * Passes each message straight to Unity's Debug.Log, adding nothing.
 */
using UnityEngine;

public static class MyDebug {
	public static void Log(string msg) {
		Debug.Log(msg);
	}
}
