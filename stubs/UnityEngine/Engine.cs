// Stand-in for the Unity engine (not Unity's code): the world of objects and the player loop that a
// host (the player, or a test) steps. Engine is this stand-in's own class; the game never names it.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Engine
	{
		internal static int s_BuildingAsset;
		static int s_Suspend;
		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<Invocation> s_Invokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
		static readonly ConcurrentQueue<KeyValuePair<int, Action>> s_Queue = new ConcurrentQueue<KeyValuePair<int, Action>>();
		static readonly AutoResetEvent s_Signal = new AutoResetEvent(false);
		static int s_Work, s_World;
		static float s_FixedTime;
		static string s_PendingScene;
		static AsyncOperation s_PendingOp;
		internal static string s_ActiveScene = "";
		internal static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_KeysNext = new HashSet<KeyCode>();

		/// <summary>Makes the root objects of a scene; set by the host, which holds the scene table.</summary>
		public static Action<string> SceneLoader;

		/// <summary>Scene names in build order, for the level that OnLevelWasLoaded is given.</summary>
		public static string[] SceneNames = new string[0];

		/// <summary>A fresh world: every object gone (no messages), time at 0, settings read again.</summary>
		public static void Reset()
		{
			foreach (GameObject go in s_Objects)
			{
				go.m_Destroyed = true;
				foreach (Component c in go.m_Components) c.m_Destroyed = true;
			}
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_Destroys.Clear();
			s_World++;
			s_PendingScene = null;
			s_PendingOp = null;
			s_ActiveScene = "";
			s_KeysDown.Clear();
			s_KeysNext.Clear();
			s_FixedTime = 0;
			SceneLoader = null;
			Time.Reset();
			Application.Reset();
			Resources.Reset();
			PlayerPrefs.Reset();
		}

		/// <summary>
		/// How many times faster than real time the game time of Run may pass, so that the game's own
		/// threads keep up with the frames as they do in Unity.
		/// </summary>
		public static float MaxSpeed = 10;

		/// <summary>Runs frames of <paramref name="frame"/> seconds until <paramref name="seconds"/> of game time pass.</summary>
		public static void Run(float seconds, float frame = 1f / 30f)
		{
			float start = Time.time, end = Time.time + seconds - frame / 2;
			System.Diagnostics.Stopwatch real = System.Diagnostics.Stopwatch.StartNew();
			do
			{
				Step(frame);
				double ahead = (Time.time - start) / MaxSpeed - real.Elapsed.TotalSeconds;
				if (ahead > 0) Thread.Sleep(TimeSpan.FromSeconds(ahead));
				// A frame that waited on a thread is not made up for by faster frames after it.
				else { start = Time.time; real.Restart(); }
			}
			while (Time.time < end);
		}

		/// <summary>One frame of the player loop.</summary>
		public static void Step(float dt)
		{
			LoadPendingScene();
			s_KeysDown.Clear();
			s_KeysDown.UnionWith(s_KeysNext);
			s_KeysNext.Clear();
			Time.Advance(dt);
			DrainQueue();

			RunStarts();
			s_FixedTime += Time.deltaTime;
			while (s_FixedTime >= Time.fixedDeltaTime)
			{
				s_FixedTime -= Time.fixedDeltaTime;
				Broadcast("FixedUpdate", true);
				RunCoroutines(typeof(WaitForFixedUpdate));
			}

			Broadcast("Update", true);
			RunInvokes();
			RunCoroutines(null);
			Broadcast("LateUpdate", true);
			// OnGUI runs once a frame here, whereas Unity calls it once for each GUI event, at
			// least a layout pass and a repaint pass.
			Broadcast("OnGUI", true);
			RunCoroutines(typeof(WaitForEndOfFrame));
			RunDestroys();
		}

		/// <summary>A key that Input.GetKeyDown reports during the next frame.</summary>
		public static void PressKey(KeyCode key) { s_KeysNext.Add(key); }

		/// <summary>OnApplicationPause(paused) to every behaviour, as the device does on leaving or returning.</summary>
		public static void Pause(bool paused) { Broadcast("OnApplicationPause", false, paused); }

		/// <summary>The end of the application: OnApplicationQuit, then PlayerPrefs are written.</summary>
		public static void Quit()
		{
			Broadcast("OnApplicationQuit", false);
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Runs <paramref name="work"/> on another thread; the action it returns runs on the player loop,
		/// as Unity hands finished work back. A frame waits for such work before it runs.
		/// </summary>
		public static void Background(Func<Action> work)
		{
			int world = s_World;
			Interlocked.Increment(ref s_Work);
			Task.Run(() =>
			{
				Action done;
				try { done = work(); }
				catch (Exception e) { done = () => Debug.LogException(e); }
				Post(done, world);
				Interlocked.Decrement(ref s_Work);
				s_Signal.Set();
			});
		}

		static void Post(Action action, int world)
		{
			if (action != null) s_Queue.Enqueue(new KeyValuePair<int, Action>(world, action));
			s_Signal.Set();
		}

		static void DrainQueue()
		{
			DateTime limit = DateTime.UtcNow.AddSeconds(10);
			while (s_Queue.IsEmpty && Volatile.Read(ref s_Work) > 0 && DateTime.UtcNow < limit)
				s_Signal.WaitOne(100);
			while (s_Queue.TryDequeue(out KeyValuePair<int, Action> item))
			{
				if (item.Key != s_World) continue;
				try { item.Value(); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}

		internal static IEnumerable<GameObject> LiveObjects()
		{
			foreach (GameObject go in s_Objects.ToArray())
				if (!go.m_Destroyed) yield return go;
		}

		/// <summary>The root objects of the world, in creation order.</summary>
		public static IEnumerable<GameObject> Roots()
		{
			foreach (GameObject go in LiveObjects())
				if (go.transform.m_Parent == null) yield return go;
		}

		// ---- messages ----

		static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			if (s_Methods.TryGetValue(key, out MethodInfo found)) return found;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; found == null && t != null && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(flags))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
					{
						if (found == null || m.GetParameters().Length == 0) found = m;
					}
			s_Methods[key] = found;
			return found;
		}

		/// <summary>Calls a method by name (private too); an IEnumerator result is returned, not started.</summary>
		internal static object Call(MonoBehaviour mb, string name, object arg, bool hasArg)
		{
			MethodInfo m = FindMethod(mb.GetType(), name);
			if (m == null) return null;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				args = new[] { arg ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
			}
			try { return m.Invoke(mb, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return null;
		}

		/// <summary>Sends a message; a method returning IEnumerator starts as a coroutine.</summary>
		internal static bool Message(MonoBehaviour mb, string name, object arg = null)
		{
			if (FindMethod(mb.GetType(), name) == null) return false;
			object result = Call(mb, name, arg, arg != null);
			if (result is IEnumerator e) StartCoroutine(mb, e, null);
			return true;
		}

		internal static bool SendMessage(GameObject go, string name, object arg)
		{
			if (!go.activeInHierarchy) return false;
			bool received = false;
			foreach (Component c in go.m_Components.ToArray())
				if (c is MonoBehaviour mb && !mb.m_Destroyed) received |= Message(mb, name, arg);
			return received;
		}

		static void Broadcast(string name, bool started, object arg = null)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Destroyed || !mb.isActiveAndEnabled || (started && !mb.m_Started)) continue;
				if (FindMethod(mb.GetType(), name) != null) Message(mb, name, arg);
			}
		}

		// ---- lifecycle ----

		internal static void ComponentAdded(Component c)
		{
			if (c.gameObject.m_IsAsset || !(c is MonoBehaviour mb)) return;
			s_Behaviours.Add(mb);
			if (s_Suspend == 0 && c.gameObject.activeInHierarchy) Enable(mb);
		}

		static void Enable(MonoBehaviour mb)
		{
			if (!mb.m_Awoken)
			{
				mb.m_Awoken = true;
				Message(mb, "Awake");
			}
			if (mb.m_Enabled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy) Message(mb, "OnEnable");
		}

		static void Disable(MonoBehaviour mb)
		{
			if (mb.m_Enabled && mb.m_Awoken) Message(mb, "OnDisable");
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || b.gameObject.m_IsAsset || !b.gameObject.activeInHierarchy) return;
			if (b.m_Enabled) Enable(mb);
			else Message(mb, "OnDisable");
		}

		internal static void ActivationChanged(GameObject go, bool wasActive)
		{
			bool now = go.activeInHierarchy;
			if (go.m_IsAsset || now == wasActive) return;
			Walk(go, now);
		}

		static void Walk(GameObject go, bool activate)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
				if (activate) Enable(mb);
				else
				{
					Disable(mb);
					StopCoroutines(mb, co => true);
				}
			}
			foreach (Transform child in go.transform.m_Children.ToArray())
				if (child.gameObject.m_ActiveSelf) Walk(child.gameObject, activate);
		}

		static void RunStarts()
		{
			for (bool again = true; again;)
			{
				again = false;
				foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				{
					if (mb.m_Started || !mb.m_Awoken || mb.m_Destroyed || !mb.isActiveAndEnabled) continue;
					mb.m_Started = true;
					again = true;
					Message(mb, "Start");
				}
			}
		}

		internal static void Destroy(Object obj, float t)
		{
			if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
			s_Destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		static void RunDestroys()
		{
			foreach (KeyValuePair<Object, float> d in s_Destroys.ToArray())
			{
				if (d.Value > Time.time + 1e-4f) continue;
				s_Destroys.Remove(d);
				DestroyNow(d.Key);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
			// A Transform passed in here takes its whole GameObject with it, whereas Unity refuses
			// to destroy a Transform and logs an error.
			if (obj is GameObject go)
			{
				bool active = go.activeInHierarchy;
				foreach (Transform child in go.transform.m_Children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.m_Components.ToArray()) DestroyComponent(c, active);
				go.m_Destroyed = true;
				go.transform.m_Parent?.m_Children.Remove(go.transform);
				s_Objects.Remove(go);
			}
			else if (obj is Transform tr) DestroyNow(tr.gameObject);
			else if (obj is Component c)
			{
				DestroyComponent(c, c.gameObject.activeInHierarchy);
				c.gameObject.m_Components.Remove(c);
			}
			else obj.m_Destroyed = true;
		}

		static void DestroyComponent(Component c, bool active)
		{
			if (c is MonoBehaviour mb && !c.gameObject.m_IsAsset)
			{
				if (active) Disable(mb);
				if (mb.m_Awoken) Message(mb, "OnDestroy");
				StopCoroutines(mb, co => true);
				s_Invokes.RemoveAll(i => i.m_Owner == mb);
				s_Behaviours.Remove(mb);
			}
			c.m_Destroyed = true;
		}

		// ---- instantiate ----

		internal static Object Clone(Object original, Transform parent)
		{
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				// An object that is neither a GameObject nor a component comes back as a fresh
				// instance carrying only the name, whereas Unity's Instantiate copies its data.
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				copy.name = original.name;
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			s_Suspend++;
			GameObject root;
			try
			{
				root = CopyTree(src, map);
				foreach (KeyValuePair<Object, Object> pair in map)
					if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
				root.name = src.name + "(Clone)";
				if (parent != null)
				{
					root.transform.m_Parent = parent;
					parent.m_Children.Add(root.transform);
				}
			}
			finally { s_Suspend--; }
			if (root.activeInHierarchy) Walk(root, true);
			return original is GameObject ? root : map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name);
			go.m_ActiveSelf = src.m_ActiveSelf;
			go.tag = src.tag;
			go.layer = src.layer;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.gameObject = go;
				if (copy is Behaviour b) b.m_Enabled = ((Behaviour)c).m_Enabled;
				go.m_Components.Add(copy);
				map[c] = copy;
				ComponentAdded(copy);
			}
			foreach (Transform child in src.transform.m_Children)
			{
				if (child.m_Destroyed) continue;
				GameObject cc = CopyTree(child.gameObject, map);
				cc.transform.m_Parent = go.transform;
				go.transform.m_Children.Add(cc.transform);
			}
			return go;
		}

		internal static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(flags))
				{
					if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (typeof(Delegate).IsAssignableFrom(f.FieldType) || typeof(IDictionary).IsAssignableFrom(f.FieldType)) continue;
					yield return f;
				}
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
		{
			foreach (FieldInfo f in SerializedFields(from.GetType()))
				f.SetValue(to, MapValue(f.GetValue(from), map, depth));
		}

		static object MapValue(object value, Dictionary<Object, Object> map, int depth)
		{
			switch (value)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
				case string _: return value;
				case Array a:
					Array arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) arr.SetValue(MapValue(a.GetValue(i), map, depth), i);
					return arr;
				case IList list when value.GetType().IsGenericType:
					IList copy = (IList)Activator.CreateInstance(value.GetType());
					foreach (object item in list) copy.Add(MapValue(item, map, depth));
					return copy;
			}
			Type t = value.GetType();
			if (t.IsValueType || !t.IsSerializable || depth > 4) return value;
			object clone = Activator.CreateInstance(t, true);
			CopyFields(value, clone, map, depth + 1);
			return clone;
		}

		// ---- coroutines and invokes ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { m_Owner = owner, m_Root = routine, m_Method = method };
			c.m_Stack.Push(routine);
			s_Coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			foreach (Coroutine c in s_Coroutines)
				if (c.m_Owner == owner && which(c)) c.m_Done = true;
		}

		static void Advance(Coroutine c)
		{
			while (c.m_Stack.Count > 0 && !c.m_Done)
			{
				IEnumerator top = c.m_Stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					break;
				}
				if (!more) { c.m_Stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { c.m_Stack.Push(nested); continue; }
				c.m_Wait = y;
				c.m_Frame = Time.frameCount;
				if (y is WaitForSeconds ws) c.m_Until = Time.time + ws.m_Seconds;
				return;
			}
			c.m_Done = true;
		}

		static void RunCoroutines(Type phase)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (c.m_Done) continue;
				if (c.m_Owner.m_Destroyed || !c.m_Owner.gameObject.activeInHierarchy) { c.m_Done = true; continue; }
				object w = c.m_Wait;
				bool ready;
				if (w is WaitForEndOfFrame || w is WaitForFixedUpdate) ready = w.GetType() == phase;
				else if (phase != null || Time.frameCount <= c.m_Frame) ready = false;
				else if (w is WaitForSeconds) ready = Time.time >= c.m_Until - 1e-4f;
				else if (w is Coroutine other) ready = other.m_Done;
				else if (w is AsyncOperation op) ready = op.isDone;
				else ready = true;
				if (ready) Advance(c);
			}
			s_Coroutines.RemoveAll(c => c.m_Done);
		}

		class Invocation
		{
			public MonoBehaviour m_Owner;
			public string m_Method;
			public float m_At;
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time)
		{
			s_Invokes.Add(new Invocation { m_Owner = owner, m_Method = method, m_At = Time.time + time });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			s_Invokes.RemoveAll(i => i.m_Owner == owner && i.m_Method == method);
		}

		static void RunInvokes()
		{
			foreach (Invocation i in s_Invokes.ToArray())
			{
				if (!s_Invokes.Contains(i) || i.m_At > Time.time + 1e-4f) continue;
				s_Invokes.Remove(i);
				if (!i.m_Owner.m_Destroyed) Message(i.m_Owner, i.m_Method);
			}
		}

		// ---- scenes ----

		internal static void RequestScene(string name, AsyncOperation op)
		{
			s_PendingScene = name;
			s_PendingOp = op;
		}

		static void LoadPendingScene()
		{
			if (s_PendingScene == null) return;
			if (s_PendingOp != null && !s_PendingOp.allowSceneActivation)
			{
				s_PendingOp.progress = 0.9f;
				return;
			}
			string name = s_PendingScene;
			AsyncOperation op = s_PendingOp;
			s_PendingScene = null;
			s_PendingOp = null;
			foreach (GameObject root in new List<GameObject>(Roots()))
				if (!root.m_DontDestroy) DestroyNow(root);
			s_ActiveScene = name;
			Time.s_LevelLoadTime = Time.time;
			SceneLoader?.Invoke(name);
			if (op != null) { op.progress = 1f; op.isDone = true; }
			Broadcast("OnLevelWasLoaded", false, Array.IndexOf(SceneNames, s_ActiveScene));
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Root;
		internal string m_Method;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal object m_Wait;
		internal int m_Frame;
		internal float m_Until;
		internal bool m_Done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}
}
