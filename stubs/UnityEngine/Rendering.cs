// Stand-in for the engine's rendering parts (Renderer, SkinnedMeshRenderer, Material): they keep
// what the code sets and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Stores what is set and draws nothing; a renderer's material starts blank, where Unity copies
	/// the shared material.
	/// </summary>
	public class Material : Object
	{
		readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();

		internal Material() { }

		public Texture mainTexture { get; set; }
		public int renderQueue { get; set; }

		public void SetFloat(string name, float value) { m_Props[name] = value; }
		public void SetColor(string name, Color value) { m_Props[name] = value; }
		public void SetTexture(string name, Texture value) { if (name == "_MainTex") mainTexture = value; else m_Props[name] = value; }
		public void SetTextureOffset(string name, Vector2 value) { m_Props[name + "_ST.offset"] = value; }
		public void SetTextureScale(string name, Vector2 value) { m_Props[name + "_ST.scale"] = value; }
	}

	public class Renderer : Component
	{
		Material m_Material;
		public bool enabled { get; set; } = true;
		// the renderer's own material
		public Material material
		{
			get { if (m_Material == null) m_Material = new Material(); return m_Material; }
			set { m_Material = value; }
		}
	}

	public class SkinnedMeshRenderer : Renderer { }
}
