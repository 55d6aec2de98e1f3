// Stand-in for Unity's UnityEngine.Renderer and its kinds (Mesh, Sprite, Line) (engine absent here).
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        Material m_Instance;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                Material[] mats = m_Materials.Length > 0 ? (Material[])m_Materials.Clone() : new Material[1];
                mats[0] = value;
                m_Materials = mats;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; }
        }

        // The first read copies the shared material for this renderer alone; the copy becomes its shared one.
        public Material material
        {
            get
            {
                Material shared = sharedMaterial;
                if (ReferenceEquals(shared, null))
                {
                    return null;
                }
                if (!ReferenceEquals(shared, m_Instance))
                {
                    m_Instance = new Material(shared);
                    m_Instance.name = shared.name + " (Instance)";
                    sharedMaterial = m_Instance;
                }
                return m_Instance;
            }
            set
            {
                sharedMaterial = value;
                m_Instance = value;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class SpriteRenderer : Renderer
    {
    }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[0];

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { System.Array.Resize(ref m_Positions, value); }
        }

        public void SetVertexCount(int count) { positionCount = count; }
        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
        public Vector3 GetPosition(int index) { return m_Positions[index]; }
    }
}
