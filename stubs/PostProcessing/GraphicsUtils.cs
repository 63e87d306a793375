// Stand-in for GraphicsUtils of Unity's Post-processing Stack: the Destroy helper that MaterialFactory.Dispose calls.
namespace UnityEngine.PostProcessing {
	public static class GraphicsUtils {
		public static void Destroy(Object obj) {
			if (obj != null) {
				Object.Destroy(obj);
			}
		}
	}
}
