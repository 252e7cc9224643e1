// Replacement for the Spine runtime (not its code), pre-3.5 API as the game calls it: an
// AnimationState plays named animations on tracks over game time and raises End when an
// animation is replaced or a non-looping one has ended (a looping one plays on). At End,
// GetCurrent(track) still returns the ending entry, so a handler can ask which animation ended; an
// entry ends once, so a handler may set the next animation on the same track. Nothing is posed:
// there are no bones or meshes, only names and durations (see SkeletonAnimation).
using System;
using System.Collections.Generic;

namespace Spine
{
	public delegate void StartEndDelegate(AnimationState state, int trackIndex);

	public class Animation
	{
		internal Animation(string name, float duration)
		{
			Name = name;
			Duration = duration;
		}

		public string Name { get; private set; }
		internal float Duration { get; private set; }
	}

	public class TrackEntry
	{
		internal float m_Time;
		internal bool m_Loop, m_Ended;

		public Animation Animation { get; internal set; }
	}

	public class AnimationState
	{
		readonly Func<string, float> m_Duration;
		readonly List<TrackEntry> m_Tracks = new List<TrackEntry>();

		public event StartEndDelegate End;

		/// <param name="duration">Seconds of an animation by name.</param>
		internal AnimationState(Func<string, float> duration) { m_Duration = duration; }

		public TrackEntry GetCurrent(int trackIndex)
		{
			return trackIndex >= 0 && trackIndex < m_Tracks.Count ? m_Tracks[trackIndex] : null;
		}

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			TrackEntry entry = new TrackEntry { Animation = new Animation(animationName, m_Duration(animationName)), m_Loop = loop };
			while (m_Tracks.Count <= trackIndex) m_Tracks.Add(null);
			TrackEntry old = m_Tracks[trackIndex];
			if (old != null && !old.m_Ended)
			{
				old.m_Ended = true;
				End?.Invoke(this, trackIndex);
			}
			m_Tracks[trackIndex] = entry;
			return entry;
		}

		/// <summary>Moves every track on by <paramref name="delta"/> seconds.</summary>
		internal void Update(float delta)
		{
			for (int i = 0; i < m_Tracks.Count; i++)
			{
				TrackEntry entry = m_Tracks[i];
				if (entry == null || entry.m_Loop) continue;
				entry.m_Time += delta;
				// Times within 0.1 ms of an end count as reaching it, as frame steps do not add up exactly.
				if (entry.m_Time + 1e-4f >= entry.Animation.Duration)
				{
					entry.m_Ended = true;
					End?.Invoke(this, i);
					if (m_Tracks[i] == entry) m_Tracks[i] = null;
				}
			}
		}
	}
}
