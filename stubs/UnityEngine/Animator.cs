// Stand-in for Unity's UnityEngine.Animator and its enums (engine absent here): it plays nothing, it keeps what is set.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }

    public enum AnimatorUpdateMode
    {
        Normal = 0,
        UnscaledTime = 2
    }

    public class Animator : Behaviour
    {
        Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        Dictionary<string, int> m_Ints = new Dictionary<string, int>();
        Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        HashSet<string> m_Triggers = new HashSet<string>();
        Dictionary<int, float> m_LayerWeights = new Dictionary<int, float>();
        List<string> m_FiredTriggers = new List<string>();

        public float speed { get; set; } = 1f;
        public AnimatorUpdateMode updateMode { get; set; }

        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public float GetFloat(string name) { float v; return m_Floats.TryGetValue(name, out v) ? v : 0f; }
        public void SetInteger(string name, int value) { m_Ints[name] = value; }
        public int GetInteger(string name) { int v; return m_Ints.TryGetValue(name, out v) ? v : 0; }
        public void SetBool(string name, bool value) { m_Bools[name] = value; }
        public bool GetBool(string name) { bool v; return m_Bools.TryGetValue(name, out v) && v; }
        public void SetLayerWeight(int layerIndex, float weight) { m_LayerWeights[layerIndex] = weight; }

        // A trigger stays set until ResetTrigger.
        public void SetTrigger(string name)
        {
            m_Triggers.Add(name);
            m_FiredTriggers.Add(name);
        }

        public void ResetTrigger(string name) { m_Triggers.Remove(name); }

        // For the host: whether the trigger is pending, and every trigger set so far, in order.
        public bool IsTriggerSet(string name) { return m_Triggers.Contains(name); }
        public List<string> FiredTriggers { get { return m_FiredTriggers; } }
    }
}
