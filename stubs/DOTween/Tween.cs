// Stand-in for DOTween's Tween and Tweener (DG.Tweening): one tween of a transform value, with the settings and controls AnimMover, AnimRotator and AnimScale call.
using UnityEngine;

namespace DG.Tweening {
	public abstract class Tween {
		internal Transform target;
		internal bool unscaled;
		internal bool killed;
		internal bool playing = true;
		bool started;
		bool backwards;
		float duration;
		Ease ease = Ease.Linear;
		int loops = 1;
		LoopType loopType = LoopType.Restart;
		bool autoKill = true;
		TweenCallback onComplete;
		// time played over all loops
		double elapsed;

		protected Tween(Transform target, float duration) {
			this.target = target;
			this.duration = duration;
			DOTween.tweens.Add(this);
		}

		public Tween SetEase(Ease ease) {
			this.ease = ease;
			return this;
		}

		/// <summary>
		/// A negative count loops forever; 0 counts as one play.
		/// </summary>
		public Tween SetLoops(int loops, LoopType loopType) {
			this.loops = loops < 0 ? -1 : Mathf.Max(loops, 1);
			this.loopType = loopType;
			return this;
		}

		/// <summary>
		/// true: runs on unscaled time, so it keeps going while timeScale is 0.
		/// </summary>
		public Tween SetUpdate(bool isIndependentUpdate) {
			unscaled = isIndependentUpdate;
			return this;
		}

		public Tween OnComplete(TweenCallback action) {
			onComplete = action;
			return this;
		}

		public Tween SetAutoKill(bool autoKillOnCompletion) {
			autoKill = autoKillOnCompletion;
			return this;
		}

		public void Pause() {
			playing = false;
		}

		public void Play() {
			playing = true;
		}

		public void PlayForward() {
			backwards = false;
			playing = true;
		}

		public void PlayBackwards() {
			backwards = true;
			playing = true;
		}

		/// <summary>
		/// Back to the start value, paused.
		/// </summary>
		public void Rewind() {
			if (killed) {
				return;
			}
			elapsed = 0;
			backwards = false;
			playing = false;
			if (started) {
				Apply();
			}
		}

		/// <summary>
		/// complete: a tween with a loop count jumps to its end and calls OnComplete first.
		/// </summary>
		public void Kill(bool complete = false) {
			if (killed) {
				return;
			}
			killed = true;
			if (complete && loops > 0) {
				if (!started) {
					started = true;
					Startup();
				}
				elapsed = (double)duration * loops;
				Apply();
				if (onComplete != null) {
					onComplete();
				}
			}
		}

		/// <summary>
		/// The start value is taken on the first frame the tween plays. Played forward to the end it
		/// completes once (OnComplete, then killed if autoKill); played backwards to the start it
		/// pauses.
		/// </summary>
		internal void Advance(float dt) {
			if (!started) {
				started = true;
				Startup();
			}
			double total = loops < 0 ? double.MaxValue : (double)duration * loops;
			bool completes = false;
			if (backwards) {
				elapsed -= dt;
				if (elapsed <= 0) {
					elapsed = 0;
					playing = false;
				}
			} else {
				if (elapsed >= total) {
					playing = false;
					return;
				}
				elapsed += dt;
				if (elapsed >= total) {
					elapsed = total;
					playing = false;
					completes = true;
				}
			}
			Apply();
			if (completes) {
				if (onComplete != null) {
					onComplete();
				}
				if (autoKill) {
					killed = true;
				}
			}
		}

		void Apply() {
			int loop = 0;
			float t = 1f;
			if (duration > 0f) {
				loop = (int)(elapsed / duration);
				t = (float)((elapsed - loop * (double)duration) / duration);
			}
			if (loops > 0 && loop >= loops) {
				loop = loops - 1;
				t = 1f;
			}
			if (loopType == LoopType.Yoyo && loop % 2 == 1) {
				t = 1f - t;
			}
			SetValue(Evaluate(ease, t), loopType == LoopType.Incremental ? loop : 0);
		}

		protected abstract void Startup();

		protected abstract void SetValue(float eased, int incrementalLoops);

		/// <summary>
		/// Linear, Sine, Quad, Cubic and Back curves; any other ease runs linear.
		/// </summary>
		static float Evaluate(Ease ease, float t) {
			const float c1 = 1.70158f;
			const float c2 = c1 * 1.525f;
			const float c3 = c1 + 1f;
			float half = 2f * t;
			switch (ease) {
			case Ease.InSine:
				return 1f - Mathf.Cos(t * Mathf.PI / 2f);
			case Ease.OutSine:
				return Mathf.Sin(t * Mathf.PI / 2f);
			case Ease.InOutSine:
				return -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;
			case Ease.InQuad:
				return t * t;
			case Ease.OutQuad:
				return 1f - (1f - t) * (1f - t);
			case Ease.InOutQuad:
				return t < 0.5f ? 2f * t * t : 1f - (2f - half) * (2f - half) / 2f;
			case Ease.InCubic:
				return t * t * t;
			case Ease.OutCubic:
				return 1f - (1f - t) * (1f - t) * (1f - t);
			case Ease.InOutCubic:
				return t < 0.5f ? 4f * t * t * t : 1f - (2f - half) * (2f - half) * (2f - half) / 2f;
			case Ease.InBack:
				return c3 * t * t * t - c1 * t * t;
			case Ease.OutBack:
				return 1f + c3 * (t - 1f) * (t - 1f) * (t - 1f) + c1 * (t - 1f) * (t - 1f);
			case Ease.InOutBack:
				return t < 0.5f
					? half * half * ((c2 + 1f) * half - c2) / 2f
					: ((half - 2f) * (half - 2f) * ((c2 + 1f) * (half - 2f) + c2) + 2f) / 2f;
			default:
				return t;
			}
		}
	}

	/// <summary>
	/// Tweens a Vector3 read and written through the given accessors, from the value at its first
	/// play to endValue.
	/// </summary>
	public class Tweener : Tween {
		System.Func<Vector3> getter;
		System.Action<Vector3> setter;
		Vector3 endValue;
		Vector3 startValue;
		Vector3 change;
		bool snapping;
		bool shortestRotation;

		internal Tweener(Transform target, System.Func<Vector3> getter, System.Action<Vector3> setter, Vector3 endValue, float duration, bool snapping, bool shortestRotation) : base(target, duration) {
			this.getter = getter;
			this.setter = setter;
			this.endValue = endValue;
			this.snapping = snapping;
			this.shortestRotation = shortestRotation;
		}

		/// <summary>
		/// Euler angles turn the short way, at most 180 degrees per axis.
		/// </summary>
		protected override void Startup() {
			startValue = getter();
			change = endValue - startValue;
			if (shortestRotation) {
				change = new Vector3(ShortAngle(change.x), ShortAngle(change.y), ShortAngle(change.z));
			}
		}

		protected override void SetValue(float eased, int incrementalLoops) {
			Vector3 v = startValue + change * (eased + incrementalLoops);
			if (snapping) {
				v = new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z));
			}
			setter(v);
		}

		static float ShortAngle(float a) {
			a %= 360f;
			if (a > 180f) {
				a -= 360f;
			} else if (a < -180f) {
				a += 360f;
			}
			return a;
		}
	}
}
