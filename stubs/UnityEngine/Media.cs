// Stand-in for the Unity engine (not Unity's code): materials and shaders, for the plug-in
// replacements (Vectrosity takes a Material), Renderer.material (Rendering.cs) and the game
// (ShaderColor tints one). There is no renderer: a material keeps its shader and the colours set
// on it by property name.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		Shader() { }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();

		Material() { }

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader != null ? shader.name : "";
		}

		public Shader shader { get; set; }

		/// <summary>The colour last set under this name; white before any.</summary>
		public Color GetColor(string name) { return m_Colors.TryGetValue(name, out Color c) ? c : Color.white; }

		public void SetColor(string name, Color value) { m_Colors[name] = value; }
	}
}
