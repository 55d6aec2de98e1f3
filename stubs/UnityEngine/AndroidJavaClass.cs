// Stand-in for Unity's UnityEngine.AndroidJavaClass (engine absent here): the Java side cannot run, calls are kept for the host.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaClass
    {
        public struct Call
        {
            public string methodName;
            public object[] args;
        }

        // Every static call made so far, in order; the host reads and clears it.
        public static readonly List<Call> calls = new List<Call>();

        public AndroidJavaClass(string className)
        {
        }

        public void CallStatic(string methodName, params object[] args)
        {
            calls.Add(new Call { methodName = methodName, args = args });
        }
    }
}
