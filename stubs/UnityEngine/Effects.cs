// Stand-in for the Unity engine (not Unity's code): particles, animators, sound and the immediate-mode
// GUI. Nothing is drawn or heard: each keeps the state the game sets and reads.
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		[SerializeField] bool m_Playing;
		[SerializeField] bool m_EmissionEnabled = true;
		[SerializeField] float m_Rate = 10;

		public bool isPlaying { get { return m_Playing; } }
		public bool loop { get; set; } = true;
		public void Play() { m_Playing = true; }
		public void Stop() { m_Playing = false; }

		public EmissionModule emission { get { return new EmissionModule(this); } }

		/// <summary>Writes pass through to the particle system.</summary>
		public struct EmissionModule
		{
			readonly ParticleSystem m_System;
			internal EmissionModule(ParticleSystem system) { m_System = system; }
			public bool enabled { get { return m_System.m_EmissionEnabled; } set { m_System.m_EmissionEnabled = value; } }
			public MinMaxCurve rate { get { return new MinMaxCurve { constantMax = m_System.m_Rate }; } set { m_System.m_Rate = value.constantMax; } }
		}

		public struct MinMaxCurve
		{
			public float constantMax { get; set; }
		}
	}

	public class Animator : Behaviour
	{
		/// <summary>The state last played.</summary>
		[SerializeField] string m_State;

		public void Play(string stateName) { m_State = stateName; }
		/// <summary>
		/// layer and normalizedTime are ignored, whereas Unity uses them to choose the layer and
		/// the point in the state to start from.
		/// </summary>
		public void Play(string stateName, int layer, float normalizedTime) { m_State = stateName; }
	}

	/// <summary>What an animation clip passes to the method its event names.</summary>
	public class AnimationEvent
	{
		public string stringParameter { get; set; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true until Stop, since no clip here ever ends, whereas Unity clears it
		/// when a non-looping clip finishes.
		/// </summary>
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip oneShot) { }
	}

	public enum TextureFormat { ARGB32 }

	public enum ScaleMode { StretchToFill }

	public enum FontStyle { Normal, Bold }

	public enum TextAnchor { MiddleCenter }

	public class RectOffset
	{
		public RectOffset(int left, int right, int top, int bottom) { }
	}

	public class GUIStyleState
	{
		public Color textColor { get; set; }
	}

	public class GUIStyle
	{
		public GUIStyle() { }
		/// <summary>
		/// Copies nothing, so the new style starts at its defaults, whereas Unity's copy
		/// constructor takes every setting of the other style.
		/// </summary>
		public GUIStyle(GUIStyle other) { }
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public RectOffset border { get; set; }
		public GUIStyleState normal { get; } = new GUIStyleState();
		public TextAnchor alignment { get; set; }
	}

	public class GUISkin
	{
		public GUIStyle box { get; } = new GUIStyle();
	}

	public sealed class GUILayoutOption { }

	/// <summary>No screen: drawing does nothing and no button is ever pressed.</summary>
	public static class GUI
	{
		public static Color color { get; set; } = Color.white;
		public static GUISkin skin { get; } = new GUISkin();
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
	}

	public static class GUILayout
	{
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(); }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return false; }
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text { get; set; }
	}
}
