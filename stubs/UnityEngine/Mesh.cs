// Stand-in for the Unity engine: Mesh, a plain holder of vertices, triangles, uvs and colours with
// bounds recalculated from the vertices.
namespace UnityEngine
{
	public class Mesh : Object
	{
		private Vector3[] m_Vertices = new Vector3[0];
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
		public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }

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
	}
}
