// Replacement for the Spine Unity runtime (not its code), pre-3.5 API as the game calls it: the
// SkeletonAnimation component. Its view (prefab) wires plain data instead of skeleton art:
//   @_animationName = NAME        the animation it starts with on track 0 (may be left out)
//   @loop = true|false            whether that animation loops
//   @animations = NAME:SECONDS, ...   the length of each animation (an unlisted one lasts 1 s)
//   @timeScale = 1                speed of play
// Its Update moves the state on by Time.deltaTime * timeScale.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonAnimation : MonoBehaviour
	{
		public string _animationName;
		public bool loop;
		public float timeScale = 1;
		public string[] animations;

		public Spine.AnimationState state { get; private set; }

		void Awake() { Initialize(false); }

		/// <summary>A new state playing the starting animation; with overwrite false, only if there is none yet.</summary>
		public void Initialize(bool overwrite)
		{
			if (state != null && !overwrite) return;
			Dictionary<string, float> seconds = new Dictionary<string, float>();
			foreach (string item in animations ?? new string[0])
			{
				int colon = item.LastIndexOf(':');
				if (colon > 0) seconds[item.Substring(0, colon).Trim()] = float.Parse(item.Substring(colon + 1), CultureInfo.InvariantCulture);
			}
			state = new Spine.AnimationState(name => seconds.TryGetValue(name, out float s) ? s : 1f);
			if (!string.IsNullOrEmpty(_animationName)) state.SetAnimation(0, _animationName, loop);
		}

		void Update() { state?.Update(Time.deltaTime * timeScale); }
	}
}
