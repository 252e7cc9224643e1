// The host: does Unity's part for the game and no more. It gives the world its own data folder,
// serves a server folder on loopback (stubs/GameServer) and points the game's server, patch and CDN
// settings at it, registers TLog's output, holds the scene table, and steps the player loop on the
// commands of a user (Program.cs) or a test.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using GameServer;
using UnityEngine;
using Zenletia.Support;
using Object = UnityEngine.Object;

namespace Zenletia.Player
{
	public class Host : IDisposable
	{
		/// <summary>
		/// The scene table: each scene's root views, in Zenletia/Assets/Scenes/SCENE/ROOT.prefab.
		/// </summary>
		public static readonly Dictionary<string, string[]> Scenes = new Dictionary<string, string[]>
		{
			{ "Intro", new[] { "UI Root" } },
			{ "Loading", new[] { "UiRootCreator" } },
			{ "World", new[] { "UI Root" } },
			{ "Ingame", new[] { "UI Root" } },
			{ "QuestWorld", new[] { "UiRootCreator" } },
			{ "Tutorial", new[] { "UI Root" } },
		};

		public const float Frame = 1f / 30f;

		/// <summary>Every Debug message of the game, as "Type: text".</summary>
		public readonly List<string> Log = new List<string>();

		/// <summary>Raised for each log line (the player prints them).</summary>
		public event Action<string> LogWritten;

		public string DataFolder { get; private set; }
		public FolderServer Server { get; private set; }

		readonly bool ownFolder;

		public Host(string serverFolder = null, string dataFolder = null)
		{
			ownFolder = dataFolder == null;
			DataFolder = dataFolder ?? Path.Combine(Path.GetTempPath(), "zenletia-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(DataFolder, "persistent"));
			Environment.SetEnvironmentVariable("UNITY_TEMPORARY_CACHE_PATH", Path.Combine(DataFolder, "cache"));
			if (serverFolder != null)
			{
				Server = new FolderServer(serverFolder);
				foreach (string setting in new[] { "ZENLETIA_SERVER_URL", "ZENLETIA_PATCH_URL", "ZENLETIA_CDN_URL" })
					Environment.SetEnvironmentVariable(setting, Server.Url);
			}
			Start();
		}

		void Start()
		{
			ForgetSingletons();
			Engine.Reset();
			Application.logMessageReceived += OnLog;
			TLog.AddDebugLog();
			Engine.SceneNames = Scenes.Keys.ToArray();
			Engine.SceneLoader = MakeScene;
		}

		/// <summary>
		/// A start of the application begins with no instance of the game's own singletons (static
		/// fields that hold their class's instance), as a new process would.
		/// </summary>
		static void ForgetSingletons()
		{
			foreach (Type t in typeof(SharedData).Assembly.GetTypes())
			{
				if (t.ContainsGenericParameters) continue;
				foreach (System.Reflection.FieldInfo f in t.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
					if (f.FieldType == t && !f.IsInitOnly && !f.IsLiteral) f.SetValue(null, null);
			}
		}

		void OnLog(string condition, string stackTrace, LogType type)
		{
			string line = type + ": " + condition;
			if (type == LogType.Exception) line += "\n" + stackTrace;
			Log.Add(line);
			LogWritten?.Invoke(line);
		}

		void MakeScene(string scene)
		{
			string[] roots;
			if (!Scenes.TryGetValue(scene, out roots))
			{
				Debug.LogError("Host> no scene " + scene);
				return;
			}
			AssetBundle views = AssetBundle.LoadFromFile(Path.Combine(Application.dataPath, "Scenes", scene));
			foreach (string root in roots)
				Object.Instantiate(views.LoadAsset<GameObject>(root)).name = root;
			views.Unload(false);
		}

		/// <summary>The start of the application: the first scene.</summary>
		public void Boot()
		{
			LoadScene("Intro");
		}

		/// <summary>The application quits and starts again on the same data.</summary>
		public void Restart()
		{
			Engine.Quit();
			Start();
		}

		public void LoadScene(string scene)
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
			Engine.Step(Frame);
		}

		/// <summary>Steps the player loop for the given seconds of game time.</summary>
		public void Wait(float seconds)
		{
			Engine.Run(seconds, Frame);
		}

		/// <summary>An active object by path from its root, e.g. "UI Root/Layers/PopupLayer/OK".</summary>
		public GameObject Find(string path)
		{
			GameObject go = GameObject.Find(path);
			if (go == null) throw new ArgumentException("no active object at " + path);
			return go;
		}

		/// <summary>A tap on the object, as NGUI delivers it; then one frame.</summary>
		public void Click(string path)
		{
			if (!UICamera.Tap(Find(path))) throw new ArgumentException("the object at " + path + " takes no tap");
			Engine.Step(Frame);
		}

		/// <summary>A key press (KeyCode name) during the next frame.</summary>
		public void Key(string name)
		{
			Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), name));
			Engine.Step(Frame);
		}

		/// <summary>The device leaves (true) or returns to (false) the application.</summary>
		public void Pause(bool paused)
		{
			Engine.Pause(paused);
			Engine.Step(Frame);
		}

		/// <summary>
		/// SendMessage by name, as an animation event or a caller outside the game would; to a method
		/// that takes an AnimationEvent the argument goes as its stringParameter.
		/// </summary>
		public void Send(string path, string method, string arg = null)
		{
			GameObject go = Find(path);
			bool animationEvent = go.GetComponents<MonoBehaviour>().Any(c => c.GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
				.Any(m => m.Name == method && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(AnimationEvent)));
			go.SendMessage(method, animationEvent ? new AnimationEvent { stringParameter = arg } : Parse(arg));
			Engine.Step(Frame);
		}

		/// <summary>Opens a layer over the current one, as a menu button does.</summary>
		public void Layer(string name, params string[] args)
		{
			SceneManager.instance.ShowLayer(name, SceneManager.HidePrevLayerType.NONE, args.Select(Parse).ToArray());
			Engine.Step(Frame);
		}

		static object Parse(string arg)
		{
			int i;
			float f;
			if (arg == null) return null;
			if (int.TryParse(arg, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
			if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return f;
			if (arg == "true" || arg == "false") return arg == "true";
			return arg;
		}

		/// <summary>
		/// The stand-in for the renderer: the active objects, one a line, indented under their parent,
		/// with "label text", [sprite name] and &lt;texture name&gt;.
		/// </summary>
		public string Screen()
		{
			StringBuilder sb = new StringBuilder();
			foreach (GameObject root in Engine.Roots())
				if (root.activeSelf) Draw(root.transform, 0, sb);
			return sb.ToString();
		}

		static void Draw(Transform t, int depth, StringBuilder sb)
		{
			sb.Append(' ', depth * 2).Append(t.name);
			UILabel label = t.GetComponent<UILabel>();
			if (label != null && label.enabled) sb.Append(" \"").Append(label.text.Replace("\n", "\\n")).Append('"');
			UISprite sprite = t.GetComponent<UISprite>();
			if (sprite != null && sprite.enabled) sb.Append(" [").Append(sprite.spriteName).Append(']');
			UITexture texture = t.GetComponent<UITexture>();
			if (texture != null && texture.enabled && texture.mainTexture != null) sb.Append(" <").Append(texture.mainTexture.name).Append('>');
			sb.AppendLine();
			foreach (Transform child in t)
				if (child.gameObject.activeSelf) Draw(child, depth + 1, sb);
		}

		public void Dispose()
		{
			Engine.Reset();
			Server?.Dispose();
			if (ownFolder)
			{
				try { Directory.Delete(DataFolder, true); }
				catch (IOException) { }
			}
		}
	}
}
