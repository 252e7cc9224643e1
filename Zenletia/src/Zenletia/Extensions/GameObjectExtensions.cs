using UnityEngine;

namespace Zenletia.Extensions {
	/// <summary>
	/// Effects on a GameObject.
	/// </summary>
	public static class GameObjectExtensions {

		/// <summary>
		/// Shakes the object sideways by up to 10 units for 0.2 seconds; it ends where it was.
		/// </summary>
		public static void Shake(this GameObject go) {
			Vector3 origin = go.transform.localPosition;
			TweenPosition tween = go.AddComponent<TweenPosition>();
			tween.from = origin - new Vector3(10f, 0f, 0f);
			tween.to = origin + new Vector3(10f, 0f, 0f);
			tween.duration = 0.2f;
			// Two swings from the middle out to each side and back to the middle.
			tween.animationCurve = new AnimationCurve(
				new Keyframe(0f, 0.5f), new Keyframe(0.125f, 0f), new Keyframe(0.375f, 1f),
				new Keyframe(0.625f, 0f), new Keyframe(0.875f, 1f), new Keyframe(1f, 0.5f));
			EventDelegate.Set(tween.onFinished, () => {
				go.transform.localPosition = origin;
				Object.Destroy(tween);
			});
		}

		/// <summary>
		/// Tilts the object 10 degrees (to the right) around its z axis.
		/// </summary>
		public static void MakeObjectSlopping(this GameObject go) {
			go.transform.localRotation = Quaternion.Euler(0f, 0f, -10f);
		}

		/// <summary>
		/// Replays every tween on the object (and under it, inactive ones too, when
		/// <paramref name="includeChildren"/>) from its start.
		/// </summary>
		public static void ResetPlayTweeners(this GameObject go, bool includeChildren) {
			UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>(true) : go.GetComponents<UITweener>();
			foreach (UITweener tween in tweens) {
				tween.ResetToBeginning();
				tween.PlayForward();
			}
		}
	}
}
