// Stand-in for the Unity engine (not Unity's code): assets. Views (prefabs) are plain-text files
// (*.prefab, format in README.md) and data files are TextAssets, under Application.dataPath
// (Resources/...) or in an asset bundle (a folder, or a zip of such files). Art that is not there
// (textures, sounds, materials...) loads as a blank object of the asked type.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public byte[] bytes { get; internal set; }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] m_Pixels = new Color[0];

		Texture2D() { }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

		/// <summary>
		/// format and mipChain are ignored here, whereas Unity creates the texture in that format
		/// and, when mipChain is true, with mipmap levels.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			this.width = width;
			this.height = height;
			m_Pixels = new Color[width * height];
		}

		public void SetPixel(int x, int y, Color color) { SetPixels(x, y, 1, 1, new[] { color }); }

		public Color[] GetPixels() { return (Color[])m_Pixels.Clone(); }

		/// <summary>The block of pixels, row by row from the bottom; outside the texture reads clear.</summary>
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] block = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					if (Inside(x + i, y + j)) block[j * blockWidth + i] = m_Pixels[(y + j) * width + x + i];
			return block;
		}

		public void SetPixels(Color[] colors) { SetPixels(0, 0, width, height, colors); }

		/// <summary>Pixels that fall outside the texture are left out.</summary>
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					if (Inside(x + i, y + j)) m_Pixels[(y + j) * width + x + i] = colors[j * blockWidth + i];
		}

		public void SetPixels32(Color32[] colors)
		{
			for (int i = 0; i < m_Pixels.Length && i < colors.Length; i++) m_Pixels[i] = colors[i];
		}

		bool Inside(int x, int y) { return x >= 0 && y >= 0 && x < width && y < height; }

		/// <summary>
		/// Does nothing here because the pixels already live in the array, whereas Unity's Apply
		/// uploads the changes to the GPU.
		/// </summary>
		public void Apply() { }
	}

	public class AudioClip : Object { }

	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

		internal static void Reset()
		{
			s_Cache.Clear();
			AssetBundle.s_Loaded.Clear();
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type type)
		{
			string key = type.FullName + ":" + path;
			if (!s_Cache.TryGetValue(key, out Object found))
			{
				string full = Path.Combine(Application.dataPath, "Resources", path.Replace('\\', '/'));
				string dir = Path.GetDirectoryName(full), file = Path.GetFileName(full);
				string match = Directory.Exists(dir) ? AssetFile.Pick(Directory.GetFiles(dir, file + ".*"), type) : null;
				// When no file matches, kinds of art come back as blank objects (Blank gives null
				// for the rest), whereas Unity's Resources.Load returns null for any path without
				// an asset.
				found = match != null
					? AssetFile.Read(Path.GetFileNameWithoutExtension(match), Path.GetExtension(match), File.ReadAllBytes(match), type,
						(n, t) => Load(Path.Combine(Path.GetDirectoryName(path) ?? "", n), t))
					: AssetFile.Blank(file, type);
				s_Cache[key] = found;
			}
			return found;
		}

		/// <summary>
		/// Unloads nothing, and Load's cache keeps every asset, whereas Unity frees the assets that
		/// nothing references any more and finishes later.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1 }; }
	}

	public class AssetBundle : Object
	{
		internal static readonly Dictionary<string, AssetBundle> s_Loaded = new Dictionary<string, AssetBundle>();
		Dictionary<string, Func<byte[]>> m_Files;
		readonly Dictionary<string, Object> m_Cache = new Dictionary<string, Object>();
		string m_Path;

		/// <summary>A folder of asset files, or a zip of them; null when there is none.</summary>
		public static AssetBundle LoadFromFile(string path)
		{
			string full = Path.GetFullPath(path);
			if (s_Loaded.TryGetValue(full, out AssetBundle open) && !open.m_Destroyed)
			{
				Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded.");
				return null;
			}
			Dictionary<string, Func<byte[]>> files = new Dictionary<string, Func<byte[]>>(StringComparer.OrdinalIgnoreCase);
			if (Directory.Exists(full))
			{
				foreach (string f in Directory.GetFiles(full, "*", SearchOption.AllDirectories))
					files[Path.GetFileName(f)] = () => File.ReadAllBytes(f);
			}
			else if (File.Exists(full))
			{
				using (ZipArchive zip = ZipFile.OpenRead(full))
					foreach (ZipArchiveEntry e in zip.Entries)
					{
						if (e.Name.Length == 0) continue;
						using (MemoryStream ms = new MemoryStream())
						{
							using (Stream s = e.Open()) s.CopyTo(ms);
							byte[] data = ms.ToArray();
							files[e.Name] = () => data;
						}
					}
			}
			else return null;
			AssetBundle bundle = new AssetBundle { m_Files = files, m_Path = full, name = Path.GetFileName(full) };
			s_Loaded[full] = bundle;
			return bundle;
		}

		string FileOf(string assetName, Type type)
		{
			string n = Path.GetFileNameWithoutExtension(assetName.Replace('\\', '/').Split('/').Last());
			return AssetFile.Pick(m_Files.Keys.Where(k => string.Equals(Path.GetFileNameWithoutExtension(k), n, StringComparison.OrdinalIgnoreCase)), type);
		}

		public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }

		public Object LoadAsset(string name, Type type)
		{
			string file = FileOf(name, type);
			// A name with no file gives a blank object for art types, whereas Unity's LoadAsset
			// returns null.
			if (file == null) return AssetFile.Blank(name, type);
			string key = type.FullName + ":" + file;
			if (!m_Cache.TryGetValue(key, out Object found))
				m_Cache[key] = found = AssetFile.Read(Path.GetFileNameWithoutExtension(file), Path.GetExtension(file), m_Files[file](), type, LoadAsset);
			return found;
		}

		/// <summary>
		/// unloadAllLoadedObjects is ignored and the assets already loaded stay usable, whereas in
		/// Unity true destroys every object loaded from the bundle.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			s_Loaded.Remove(m_Path);
			m_Destroyed = true;
		}
	}

	static class AssetFile
	{
		/// <summary>Of the files with the asked name, a view for a GameObject or component, else a data file.</summary>
		internal static string Pick(IEnumerable<string> files, Type type)
		{
			bool view = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
			return files.FirstOrDefault(f => type == typeof(Object) || (Path.GetExtension(f) == ".prefab") == view);
		}

		/// <summary><paramref name="sibling"/> loads another file of the same folder or bundle by name.</summary>
		internal static Object Read(string name, string extension, byte[] data, Type type, Func<string, Type, Object> sibling)
		{
			if (extension == ".prefab")
			{
				GameObject go = Prefab.Read(name, Encoding.UTF8.GetString(data), sibling);
				if (typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
				return type.IsInstanceOfType(go) ? go : null;
			}
			if (type.IsAssignableFrom(typeof(TextAsset))) return new TextAsset { name = name, bytes = data };
			return Blank(name, type);
		}

		/// <summary>A blank object for missing art; null for the kinds that only come from a file.</summary>
		internal static Object Blank(string name, Type type)
		{
			if (type.IsAbstract || type == typeof(Object) || type == typeof(GameObject) || type == typeof(TextAsset)
				|| typeof(Component).IsAssignableFrom(type))
				return null;
			Object blank = (Object)Activator.CreateInstance(type, true);
			blank.name = name;
			return blank;
		}
	}

	/// <summary>Reads the plain-text view format into an asset GameObject tree (see README.md).</summary>
	static class Prefab
	{
		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

		/// <summary>The loaded assemblies and, loaded now, the ones they reference (the game's and plug-ins').</summary>
		static IEnumerable<Assembly> Assemblies()
		{
			Dictionary<string, Assembly> seen = new Dictionary<string, Assembly>();
			Queue<Assembly> todo = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
			while (todo.Count > 0)
			{
				Assembly a = todo.Dequeue();
				if (seen.ContainsKey(a.FullName)) continue;
				seen[a.FullName] = a;
				foreach (AssemblyName r in a.GetReferencedAssemblies())
				{
					if (seen.ContainsKey(r.FullName) || r.Name.StartsWith("System") || r.Name.StartsWith("Microsoft")) continue;
					try { todo.Enqueue(Assembly.Load(r)); }
					catch (Exception) { }
				}
			}
			return seen.Values;
		}

		static Type ComponentType(string name)
		{
			if (s_Types.TryGetValue(name, out Type found)) return found;
			foreach (Assembly a in Assemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
				foreach (Type t in types)
					if (typeof(Component).IsAssignableFrom(t) && (t.Name == name || t.FullName == name)) found = t;
			}
			return s_Types[name] = found;
		}

		internal static GameObject Read(string assetName, string text, Func<string, Type, Object> sibling)
		{
			GameObject root = null;
			List<KeyValuePair<int, GameObject>> stack = new List<KeyValuePair<int, GameObject>>();
			List<Tuple<GameObject, string, int>> wires = new List<Tuple<GameObject, string, int>>();
			string[] lines = text.Replace("\r", "").Split('\n');
			Engine.s_BuildingAsset++;
			try
			{
				for (int n = 0; n < lines.Length; n++)
				{
					string line = lines[n];
					string body = line.Trim();
					if (body.Length == 0 || body.StartsWith("#")) continue;
					int indent = line.Length - line.TrimStart().Length;
					if (body.StartsWith("@"))
					{
						if (stack.Count == 0) throw Error(assetName, n, "a field before any object");
						wires.Add(Tuple.Create(stack[stack.Count - 1].Value, body.Substring(1), n));
						continue;
					}
					int colon = body.IndexOf(" :", StringComparison.Ordinal);
					string objName = (colon < 0 ? body : body.Substring(0, colon)).Trim();
					bool inactive = objName.StartsWith("!");
					GameObject go = new GameObject(inactive ? objName.Substring(1) : objName);
					go.m_ActiveSelf = !inactive;
					while (stack.Count > 0 && stack[stack.Count - 1].Key >= indent) stack.RemoveAt(stack.Count - 1);
					if (stack.Count == 0)
					{
						if (root != null) throw Error(assetName, n, "a second root object");
						root = go;
					}
					else
					{
						Transform parent = stack[stack.Count - 1].Value.transform;
						go.transform.m_Parent = parent;
						parent.m_Children.Add(go.transform);
					}
					stack.Add(new KeyValuePair<int, GameObject>(indent, go));
					if (colon < 0) continue;
					foreach (string comp in body.Substring(colon + 2).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
					{
						Type t = ComponentType(comp);
						if (t == null) throw Error(assetName, n, "no component type " + comp);
						if (go.GetComponent(t) == null) go.AddComponent(t);
					}
				}
				if (root == null) throw Error(assetName, 0, "no object");
				foreach (Tuple<GameObject, string, int> w in wires) Wire(root, w.Item1, w.Item2, assetName, w.Item3, sibling);
			}
			finally { Engine.s_BuildingAsset--; }
			root.name = assetName;
			return root;
		}

		static FormatException Error(string asset, int line, string what)
		{
			return new FormatException(asset + ".prefab:" + (line + 1) + ": " + what);
		}

		static void Wire(GameObject root, GameObject go, string spec, string asset, int line, Func<string, Type, Object> sibling)
		{
			int eq = spec.IndexOf('=');
			if (eq < 0) throw Error(asset, line, "a field line needs '='");
			string target = spec.Substring(0, eq).Trim(), value = spec.Substring(eq + 1).Trim();
			int dot = target.LastIndexOf('.');
			string compName = dot < 0 ? null : target.Substring(0, dot), member = target.Substring(dot + 1);
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			foreach (Component c in go.m_Components)
			{
				if (compName != null && c.GetType().Name != compName) continue;
				for (Type t = c.GetType(); t != null && t != typeof(object); t = t.BaseType)
				{
					FieldInfo f = t.GetField(member, flags | BindingFlags.DeclaredOnly);
					if (f != null) { f.SetValue(c, Parse(root, f.FieldType, value, asset, line, sibling)); return; }
					PropertyInfo p = t.GetProperty(member, flags | BindingFlags.DeclaredOnly);
					if (p != null && p.CanWrite) { p.SetValue(c, Parse(root, p.PropertyType, value, asset, line, sibling)); return; }
				}
			}
			throw Error(asset, line, "no field " + target + " on " + go.name);
		}

		static object Parse(GameObject root, Type type, string value, string asset, int line, Func<string, Type, Object> sibling)
		{
			if (value == "null") return null;
			if ((value.StartsWith("{") || value.StartsWith("[")) && !typeof(Object).IsAssignableFrom(type))
				return JsonSerializer.Deserialize(value, type, new JsonSerializerOptions { IncludeFields = true });
			if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
			{
				Type item = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				string[] parts = value.Length == 0 ? new string[0] : value.Split(',');
				Array arr = Array.CreateInstance(item, parts.Length);
				for (int i = 0; i < parts.Length; i++) arr.SetValue(Parse(root, item, parts[i].Trim(), asset, line, sibling), i);
				if (type.IsArray) return arr;
				System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(type);
				foreach (object o in arr) list.Add(o);
				return list;
			}
			if (type == typeof(string)) return value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"' ? value.Substring(1, value.Length - 2) : value;
			if (type.IsEnum) return Enum.Parse(type, value);
			if (type == typeof(Vector3) || type == typeof(Vector2) || type == typeof(Color))
			{
				float[] v = value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
				if (type == typeof(Vector2)) return new Vector2(v[0], v[1]);
				if (type == typeof(Vector3)) return new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0);
				return new Color(v[0], v[1], v[2], v.Length > 3 ? v[3] : 1);
			}
			if (type.IsPrimitive || type == typeof(decimal)) return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
			if (typeof(Object).IsAssignableFrom(type) && (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
			{
				Transform t = value == "." ? root.transform : root.transform.Find(value);
				if (t == null) throw Error(asset, line, "no object at " + value);
				if (type == typeof(GameObject)) return t.gameObject;
				Component c = t.gameObject.GetComponent(type);
				if (c == null) throw Error(asset, line, "no " + type.Name + " on " + value);
				return c;
			}
			if (typeof(Object).IsAssignableFrom(type)) return sibling(value, type) ?? AssetFile.Blank(value, type);
			throw Error(asset, line, "cannot read a " + type.Name + " from '" + value + "'");
		}
	}
}
