// Stand-in for DOTween's transform shortcuts (DG.Tweening): the DO... extension methods AnimMover, AnimRotator and AnimScale call on a Transform.
using UnityEngine;

namespace DG.Tweening {
	public static class ShortcutExtensions {
		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) {
			return new Tweener(target, () => target.localPosition, v => {
				Vector3 p = target.localPosition;
				p.x = v.x;
				target.localPosition = p;
			}, new Vector3(endValue, 0f, 0f), duration, snapping, false);
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) {
			return new Tweener(target, () => target.localPosition, v => {
				Vector3 p = target.localPosition;
				p.y = v.y;
				target.localPosition = p;
			}, new Vector3(0f, endValue, 0f), duration, snapping, false);
		}

		public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false) {
			return new Tweener(target, () => target.localPosition, v => {
				Vector3 p = target.localPosition;
				p.z = v.z;
				target.localPosition = p;
			}, new Vector3(0f, 0f, endValue), duration, snapping, false);
		}

		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) {
			return new Tweener(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration, false, true);
		}

		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) {
			return new Tweener(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration, false, true);
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration) {
			return new Tweener(target, () => target.localScale, v => target.localScale = v, Vector3.one * endValue, duration, false, false);
		}

		/// <summary>
		/// Kills every tween of this transform.
		/// </summary>
		public static void DOKill(this Transform target, bool complete = false) {
			// Returns nothing in this stub, unlike DOTween's DOKill, which returns the number of
			// tweens it killed.
			foreach (Tween tween in DOTween.tweens.ToArray()) {
				if (tween.target == target) {
					tween.Kill(complete);
				}
			}
		}
	}
}
