// Stand-in for the Unity engine: Mesh, a plain holder of vertices, triangles, uvs and colours with
// bounds recalculated from the vertices.
namespace UnityEngine
{
	public class Mesh : Object
	{
		private Vector3[] m_Vertices = new Vector3[0];
		private int[] m_Triangles = new int[0];
		private Vector2[] m_UV = new Vector2[0];
		private Color[] m_Colors = new Color[0];
		private Vector3[] m_Normals = new Vector3[0];
		private Bounds m_Bounds;

		public Mesh()
		{
			name = "";
		}

		public Vector3[] vertices
		{
			get { return (Vector3[])m_Vertices.Clone(); }
			set { m_Vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; RecalculateBounds(); }
		}
		public int vertexCount { get { return m_Vertices.Length; } }
		public int[] triangles
		{
			get { return (int[])m_Triangles.Clone(); }
			set { m_Triangles = value != null ? (int[])value.Clone() : new int[0]; }
		}
		public Vector2[] uv
		{
			get { return (Vector2[])m_UV.Clone(); }
			set { m_UV = value != null ? (Vector2[])value.Clone() : new Vector2[0]; }
		}
		public Color[] colors
		{
			get { return (Color[])m_Colors.Clone(); }
			set { m_Colors = value != null ? (Color[])value.Clone() : new Color[0]; }
		}
		public Vector3[] normals
		{
			get { return (Vector3[])m_Normals.Clone(); }
			set { m_Normals = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }
		}
		public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }

		public void Clear()
		{
			m_Vertices = new Vector3[0];
			m_Triangles = new int[0];
			m_UV = new Vector2[0];
			m_Colors = new Color[0];
			m_Normals = new Vector3[0];
			m_Bounds = new Bounds();
		}

		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0)
			{
				m_Bounds = new Bounds();
				return;
			}
			Vector3 lo = m_Vertices[0];
			Vector3 hi = m_Vertices[0];
			for (int i = 1; i < m_Vertices.Length; i++)
			{
				lo = Vector3.Min(lo, m_Vertices[i]);
				hi = Vector3.Max(hi, m_Vertices[i]);
			}
			Bounds b = new Bounds();
			b.SetMinMax(lo, hi);
			m_Bounds = b;
		}

		public void RecalculateNormals()
		{
			Vector3[] normals = new Vector3[m_Vertices.Length];
			for (int i = 0; i < normals.Length; i++)
			{
				normals[i] = Vector3.back;
			}
			m_Normals = normals;
		}
	}
}
