// Replacement for Vectrosity (not its code), written from TutorialLineDraw's calls: a line that
// keeps its points (the caller's array itself, so later writes to it are seen), width, cap length,
// material, draw range and texture scale, and owns a GameObject named after it. There is no
// renderer: Draw only marks the line drawn up to maxDrawIndex.
using UnityEngine;

namespace Vectrosity
{
	public enum LineType { Continuous }

	public enum Joins { None }

	public class VectorLine
	{
		readonly Vector2[] m_Points;
		float m_TextureScale;
		int m_Drawn = -1;

		public VectorLine(string name, Vector2[] points, Material material, float width, LineType lineType, Joins joins)
		{
			m_Points = points;
			this.material = material;
			lineWidth = width;
			maxDrawIndex = points.Length - 1;
			vectorObject = new GameObject(name);
		}

		public float lineWidth { get; set; }
		public float capLength { get; set; }
		public Material material { get; set; }
		/// <summary>The last point index that Draw draws.</summary>
		public int maxDrawIndex { get; set; }
		public GameObject vectorObject { get; private set; }

		public void SetTextureScale(float textureScale) { m_TextureScale = textureScale; }

		public void Draw() { m_Drawn = Mathf.Min(maxDrawIndex, m_Points.Length - 1); }
	}
}
