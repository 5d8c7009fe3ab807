// Stand-in for the Unity engine: Shader, Material and ProceduralMaterial. A material holds its colour,
// textures and their offsets and scales; nothing is drawn. Shader.Find never returns null.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

		private Shader(string name)
		{
			this.name = name;
		}

		public static Shader Find(string name)
		{
			string key = name ?? "";
			Shader shader;
			// Any name, known or not, yields a shader in this stub; Unity returns null for a
			// shader it cannot find.
			if (!s_Shaders.TryGetValue(key, out shader) || shader == null)
			{
				shader = new Shader(key);
				s_Shaders[key] = shader;
			}
			return shader;
		}
	}

	public class Material : Object
	{
		private readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		private readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		private readonly Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();
		private readonly Dictionary<string, Vector2> m_Scales = new Dictionary<string, Vector2>();

		/// <summary>
		/// The shader argument is ignored and the material keeps no shader, unlike Unity, where the
		/// given shader becomes the material's shader.
		/// </summary>
		public Material(Shader shader)
		{
			name = "";
		}

		public Material(Material source)
		{
			name = source.name;
			m_Colors = new Dictionary<string, Color>(source.m_Colors);
			m_Textures = new Dictionary<string, Texture>(source.m_Textures);
			m_Offsets = new Dictionary<string, Vector2>(source.m_Offsets);
			m_Scales = new Dictionary<string, Vector2>(source.m_Scales);
		}

		// Blank material for placeholder art (Resources) and scene builders.
		public Material() : this(Shader.Find("Diffuse"))
		{
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		public void SetColor(string propertyName, Color value) { m_Colors[propertyName] = value; }
		public Color GetColor(string propertyName)
		{
			Color c;
			return m_Colors.TryGetValue(propertyName, out c) ? c : Color.white;
		}

		public void SetTexture(string propertyName, Texture value) { m_Textures[propertyName] = value; }
		public Texture GetTexture(string propertyName)
		{
			Texture t;
			return m_Textures.TryGetValue(propertyName, out t) ? t : null;
		}

		public void SetTextureOffset(string propertyName, Vector2 offset) { m_Offsets[propertyName] = offset; }
		public Vector2 GetTextureOffset(string propertyName)
		{
			Vector2 v;
			return m_Offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero;
		}

		public void SetTextureScale(string propertyName, Vector2 scale) { m_Scales[propertyName] = scale; }
		public Vector2 GetTextureScale(string propertyName)
		{
			Vector2 v;
			return m_Scales.TryGetValue(propertyName, out v) ? v : Vector2.one;
		}
	}

	// A material whose textures are generated; here only its type is named.
	public class ProceduralMaterial : Material
	{
	}
}
