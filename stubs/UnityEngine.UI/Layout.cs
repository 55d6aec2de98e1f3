// Stand-in for Unity's UnityEngine.UI layout components LayoutElement and HorizontalLayoutGroup (engine absent here): values only, no layout pass.
namespace UnityEngine.UI
{
    public class LayoutElement : MonoBehaviour
    {
        public float minWidth { get; set; } = -1f;
    }

    public class HorizontalLayoutGroup : MonoBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
        public float spacing { get; set; }
    }
}
