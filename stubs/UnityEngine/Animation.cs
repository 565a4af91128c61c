// Stand-in for UnityEngine.Animator: keeps its parameters (no states, clips or motion).
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Animator : Behaviour
    {
        [System.NonSerialized] Dictionary<string, float> m_Floats;
        [System.NonSerialized] Dictionary<string, int> m_Integers;
        // Bools and triggers; a trigger stays set until ResetTrigger (nothing consumes it).
        [System.NonSerialized] Dictionary<string, bool> m_Bools;
        [SerializeField] float m_Speed = 1f;

        Dictionary<string, float> floats { get { return m_Floats ?? (m_Floats = new Dictionary<string, float>()); } }
        Dictionary<string, int> integers { get { return m_Integers ?? (m_Integers = new Dictionary<string, int>()); } }
        Dictionary<string, bool> bools { get { return m_Bools ?? (m_Bools = new Dictionary<string, bool>()); } }

        public float speed
        {
            get { return m_Speed; }
            set { m_Speed = value; }
        }

        public void SetTrigger(string name) { bools[name] = true; }
        public void ResetTrigger(string name) { bools[name] = false; }

        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { bool value; return bools.TryGetValue(name, out value) && value; }

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { float value; return floats.TryGetValue(name, out value) ? value : 0f; }

        public void SetInteger(string name, int value) { integers[name] = value; }
        public int GetInteger(string name) { int value; return integers.TryGetValue(name, out value) ? value : 0; }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { }
    }
}
