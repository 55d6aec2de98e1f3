// Stand-in for Unity's UnityEngine.Gizmos (engine absent here): nothing is shown, each drawing is kept for the host.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Gizmos
    {
        public struct Drawing
        {
            public string shape;
            public Vector3[] points;
            public Color color;
        }

        // Every drawing so far, in order; the host reads and clears it.
        public static readonly List<Drawing> drawn = new List<Drawing>();

        public static Color color { get; set; } = Color.white;

        public static void DrawSphere(Vector3 center, float radius)
        {
            drawn.Add(new Drawing { shape = "Sphere", points = new Vector3[] { center }, color = color });
        }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
            drawn.Add(new Drawing { shape = "Line", points = new Vector3[] { from, to }, color = color });
        }
    }
}
