// Stand-in for the game engine (UnityEngine): Renderer, the materials of a drawn object (nothing is drawn)
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] Material[] m_Materials;

        // As in the engine, reading material(s) gives this renderer its own copies of the shared
        // materials (also after the object was cloned).
        public Material[] materials
        {
            get
            {
                if (m_Materials == null || m_Materials.Length == 0) m_Materials = new Material[1];
                if (System.Array.Exists(m_Materials, m => m == null || m.owner != this))
                    m_Materials = System.Array.ConvertAll(m_Materials, m => m != null && m.owner == this ? m : new Material(m ?? new Material((Shader)null)) { owner = this });
                return (Material[])m_Materials.Clone();
            }
            set { m_Materials = value; }
        }

        public Material material { get { return materials[0]; } set { m_Materials = new[] { value }; } }
    }
}
