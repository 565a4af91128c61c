// Stand-in for UnityEngine.Animator: keeps its parameters (no states, clips or motion).
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Animator : Behaviour
    {
        [System.NonSerialized] Dictionary<string, float> m_Floats;
        // Bools and triggers; a trigger stays set (nothing consumes it).
        [System.NonSerialized] Dictionary<string, bool> m_Bools;

        Dictionary<string, float> floats { get { return m_Floats ?? (m_Floats = new Dictionary<string, float>()); } }
        Dictionary<string, bool> bools { get { return m_Bools ?? (m_Bools = new Dictionary<string, bool>()); } }

        public void SetTrigger(string name) { bools[name] = true; }

        public void SetFloat(string name, float value) { floats[name] = value; }
    }
}
