// Stand-in for Unity's UnityEngine.Rect and RectOffset (engine absent here).
namespace UnityEngine
{
    public struct Rect
    {
        public float width;
        public float xMin;

        internal Rect(float xMin, float width)
        {
            this.xMin = xMin;
            this.width = width;
        }
    }

    public class RectOffset
    {
        public int left { get; set; }
        public int right { get; set; }
    }
}
