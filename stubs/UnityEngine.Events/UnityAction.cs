// Stand-in for Unity's UnityEngine.Events.UnityAction<T0> delegate and UnityEvent<T0> (engine absent here).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    // Listeners added in code, and those the inspector sets (a target's method without argument, by name): saved
    // with a prefab, an inspector listener calls the copy's own target.
    [Serializable]
    public abstract class UnityEvent<T0>
    {
        [Serializable]
        class PersistentCall
        {
            public Object m_Target;
            public string m_Method;
        }

        List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { m_Calls.Remove(call); }

        // The host's part: what the inspector's event list holds.
        public void AddPersistentListener(Object target, string method)
        {
            m_PersistentCalls.Add(new PersistentCall { m_Target = target, m_Method = method });
        }

        public void Invoke(T0 arg0)
        {
            foreach (PersistentCall call in m_PersistentCalls)
            {
                call.m_Target.GetType().GetMethod(call.m_Method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null).Invoke(call.m_Target, null);
            }
            foreach (UnityAction<T0> call in m_Calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}
