// Stand-in for the Unity engine: renderers and MeshFilter (they keep what is set on them and draw nothing).
namespace UnityEngine
{
    public class Renderer : Component
    {
        /// <summary>
        /// Only one material is kept; Unity's Renderer holds an array of them through materials and
        /// sharedMaterials, with material and sharedMaterial being the first entry.
        /// </summary>
        Material m_Material;
        bool m_Own;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return m_Material; }
            set
            {
                m_Material = value;
                m_Own = false;
            }
        }

        // The first read gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (!m_Own && m_Material != null)
                {
                    m_Material = new Material(m_Material);
                    m_Material.name += " (Instance)";
                    m_Own = true;
                }
                return m_Material;
            }
            set
            {
                m_Material = value;
                m_Own = true;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }

        public Transform[] bones { get; set; } = new Transform[0];

        public Transform rootBone { get; set; }

        public bool updateWhenOffscreen { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[0];

        public Color startColor { get; set; } = Color.white;

        public Color endColor { get; set; } = Color.white;

        public float startWidth { get; set; } = 1f;

        public float endWidth { get; set; } = 1f;

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { System.Array.Resize(ref m_Positions, value); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            m_Positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return m_Positions[index];
        }
    }

    public class MeshFilter : Component
    {
        Mesh m_Mesh;
        bool m_Own;

        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set
            {
                m_Mesh = value;
                m_Own = false;
            }
        }

        // The first read gives this filter its own copy of the shared mesh (a new empty mesh if none).
        public Mesh mesh
        {
            get
            {
                if (!m_Own || m_Mesh == null)
                {
                    m_Mesh = m_Mesh == null ? new Mesh() : new Mesh(m_Mesh);
                    m_Own = true;
                }
                return m_Mesh;
            }
            set
            {
                m_Mesh = value;
                m_Own = value != null;
            }
        }
    }
}
