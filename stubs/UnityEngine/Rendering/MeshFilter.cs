// Stand-in for the game engine (UnityEngine): MeshFilter, the mesh of an object
namespace UnityEngine
{
    public class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;

        // As in the engine, the first use of mesh gives this filter its own copy of the shared mesh
        // (also after the object was cloned).
        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null || m_Mesh.owner != this)
                {
                    m_Mesh = m_Mesh == null ? new Mesh() : new Mesh(m_Mesh);
                    m_Mesh.owner = this;
                }
                return m_Mesh;
            }
            set
            {
                m_Mesh = value;
                if (value != null) value.owner = this;
            }
        }
    }
}
