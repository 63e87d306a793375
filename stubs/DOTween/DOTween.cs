// Stand-in for DOTween (DG.Tweening), the tween engine: Init, the enums and the callback type that AnimMover, AnimRotator and AnimScale use, and the hidden object that runs every tween.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening {
	public enum Ease {
		Linear,
		InSine, OutSine, InOutSine,
		InQuad, OutQuad, InOutQuad,
		InCubic, OutCubic, InOutCubic,
		InBack, OutBack, InOutBack,
		OutBounce, OutElastic
	}

	public enum LoopType { Restart, Yoyo, Incremental }

	public enum RotateMode { Fast }

	public enum LogBehaviour { Default, Verbose, ErrorsOnly }

	public delegate void TweenCallback();

	public static class DOTween {
		static TweenRunner runner;
		internal static List<Tween> tweens = new List<Tween>();

		/// <summary>
		/// Creates the runner object once; later calls do nothing while it lives.
		/// </summary>
		public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour) {
			if (runner == null) {
				GameObject go = new GameObject("[DOTween]");
				Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<TweenRunner>();
			}
		}

		/// <summary>
		/// A tween whose target was destroyed is dropped; playing tweens advance on scaled or
		/// unscaled time.
		/// </summary>
		internal static void UpdateAll() {
			foreach (Tween tween in tweens.ToArray()) {
				if (tween.target == null) {
					tween.killed = true;
				} else if (!tween.killed && tween.playing) {
					tween.Advance(tween.unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
				}
			}
			tweens.RemoveAll(t => t.killed);
		}
	}

	public class TweenRunner : MonoBehaviour {
		void Update() {
			DOTween.UpdateAll();
		}
	}
}
