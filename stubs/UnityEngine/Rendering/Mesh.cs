// Stand-in for the game engine (UnityEngine): Mesh, vertices and triangles as data
namespace UnityEngine
{
    /// <summary>
    /// Setting triangles here accepts any indices, unlike Unity, which rejects indices beyond the
    /// vertex count.
    /// </summary>
    public class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        int[] m_Triangles = new int[0];
        internal MeshFilter owner;

        public Mesh() { }
        internal Mesh(Mesh source)
        {
            name = source.name;
            m_Vertices = source.vertices;
            m_Triangles = source.triangles;
        }

        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])value.Clone(); } }
        public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = (int[])value.Clone(); } }

        public void Clear()
        {
            m_Vertices = new Vector3[0];
            m_Triangles = new int[0];
        }
    }
}
