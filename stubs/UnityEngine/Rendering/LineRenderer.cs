// Stand-in for the game engine (UnityEngine): LineRenderer, the points of a drawn line as data
namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_Positions = new Vector3[0];

        public int positionCount
        {
            get { return m_Positions.Length; }
            set
            {
                var a = new Vector3[value];
                System.Array.Copy(m_Positions, a, Mathf.Min(value, m_Positions.Length));
                m_Positions = a;
            }
        }

        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
        public void SetPositions(Vector3[] positions)
        {
            System.Array.Copy(positions, m_Positions, Mathf.Min(positions.Length, m_Positions.Length));
        }
    }
}
