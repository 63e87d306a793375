using UnityEngine;

public static class MyUtils {
	public static GameObject[] shuffledGameObjects(GameObject[] original) {
		return Shuffled(original);
	}

	public static int[] shuffledIntegers(int[] original) {
		return Shuffled(original);
	}

	public static Vector3[] shuffledVectors(Vector3[] original) {
		return Shuffled(original);
	}

	/// <summary>
	/// Fisher-Yates shuffle of a copy; the original array keeps its order.
	/// </summary>
	static T[] Shuffled<T>(T[] original) {
		T[] ret = (T[])original.Clone();
		for (int i = 0; i < ret.Length; i++) {
			T temp = ret[i];
			int randomIndex = Random.Range(i, ret.Length);
			ret[i] = ret[randomIndex];
			ret[randomIndex] = temp;
		}
		return ret;
	}

	/// <summary>
	/// Cyan and white in turn, switching every 0.08 s of game time.
	/// </summary>
	public static Color BlinkingColor() {
		if ((int)(Time.time / 0.08f) % 2 == 0) {
			return Color.cyan;
		}
		return Color.white;
	}

	/// <summary>
	/// Whole minutes and seconds, e.g. 75.4 gives "1:15".
	/// </summary>
	public static string floatToTimecodeString(float seconds) {
		int total = (int)seconds;
		return (total / 60) + ":" + (total % 60).ToString("00");
	}
}
