// Stand-in for the Unity engine: Renderer, MeshRenderer and MeshFilter (ParticleSystemRenderer is beside
// ParticleSystem). They hold their materials, flags and mesh and draw nothing.
namespace UnityEngine
{
	public class Renderer : Component
	{
		private bool m_Enabled = true;
		private Material[] m_SharedMaterials = new Material[0];
		private bool m_MaterialsInstanced;
		private bool m_CastShadows = true;
		private bool m_ReceiveShadows = true;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool castShadows { get { return m_CastShadows; } set { m_CastShadows = value; } }
		public bool receiveShadows { get { return m_ReceiveShadows; } set { m_ReceiveShadows = value; } }

		public Material sharedMaterial
		{
			get { return m_SharedMaterials.Length > 0 ? m_SharedMaterials[0] : null; }
			set
			{
				if (m_SharedMaterials.Length == 0)
				{
					m_SharedMaterials = new Material[1];
				}
				m_SharedMaterials[0] = value;
				m_MaterialsInstanced = false;
			}
		}

		// Reading material gives this renderer its own copy of the shared material, as in the engine.
		public Material material
		{
			get
			{
				InstanceMaterials();
				if (m_SharedMaterials.Length == 0)
				{
					m_SharedMaterials = new Material[] { new Material(Shader.Find("Diffuse")) };
					m_MaterialsInstanced = true;
				}
				return m_SharedMaterials[0];
			}
			set { sharedMaterial = value; m_MaterialsInstanced = true; }
		}

		private void InstanceMaterials()
		{
			if (m_MaterialsInstanced)
			{
				return;
			}
			for (int i = 0; i < m_SharedMaterials.Length; i++)
			{
				if (m_SharedMaterials[i] != null)
				{
					Material copy = new Material(m_SharedMaterials[i]);
					copy.name = m_SharedMaterials[i].name + " (Instance)";
					m_SharedMaterials[i] = copy;
				}
			}
			m_MaterialsInstanced = true;
		}

		// World box of what is drawn: the mesh of a MeshFilter on the object, else a unit quad,
		// both scaled by the transform.
		public Bounds bounds
		{
			get
			{
				Bounds local = new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f));
				MeshFilter filter = gameObject.GetComponent<MeshFilter>();
				if (filter != null && filter.sharedMesh != null)
				{
					local = filter.sharedMesh.bounds;
				}
				Vector3 scale = Collider.LossyScale(transform);
				Vector3 size = Vector3.Scale(local.size, scale);
				size = new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z));
				Vector3 center = transform.position + transform.rotation * Vector3.Scale(local.center, scale);
				return new Bounds(center, size);
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class MeshFilter : Component
	{
		private Mesh m_Mesh;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
	}
}
