// Stand-in for Unity's UnityEngine.Material (engine absent here): a bag of named shader properties.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        Dictionary<string, object> m_Properties = new Dictionary<string, object>();

        public int renderQueue { get; set; } = 2000;
        public Vector2 mainTextureOffset { get; set; }

        // A host makes one whose shader declares the given properties (e.g. "_Color", "_Lerp").
        public Material(string name, params string[] propertyNames)
        {
            this.name = name;
            foreach (string prop in propertyNames)
            {
                m_Properties[prop] = null;
            }
        }

        internal Material(Material source)
        {
            name = source.name;
            renderQueue = source.renderQueue;
            mainTextureOffset = source.mainTextureOffset;
            m_Properties = new Dictionary<string, object>(source.m_Properties);
        }

        public bool HasProperty(string name) { return m_Properties.ContainsKey(name); }

        public void SetColor(string name, Color value) { m_Properties[name] = value; }
        public void SetFloat(string name, float value) { m_Properties[name] = value; }
        public void SetTexture(string name, Texture2D value) { m_Properties[name] = value; }

        public Color GetColor(string name) { object v; return m_Properties.TryGetValue(name, out v) && v is Color ? (Color)v : default(Color); }
        public float GetFloat(string name) { object v; return m_Properties.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
        public Texture2D GetTexture(string name) { object v; m_Properties.TryGetValue(name, out v); return v as Texture2D; }
    }

    // Blank art placeholders (Resources.Load makes them by their parameterless constructors).
    public sealed class Sprite : Object
    {
    }

    public sealed class Texture2D : Object
    {
    }
}
