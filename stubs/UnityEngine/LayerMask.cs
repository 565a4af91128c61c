// Stands in for UnityEngine.LayerMask. The built-in layers keep Unity's numbers; any other name
// gets the next free user layer (8, 9, ...) the first time it is met.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial struct LayerMask
    {
        static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
        };
        static int s_NextUserLayer = 8;

        int m_Mask;

        public int value { get { return m_Mask; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            lock (s_Layers)
            {
                int layer;
                // Unity returns -1 for a name the project never defined; here such a name takes a
                // layer, so GetMask counts it too.
                if (!s_Layers.TryGetValue(layerName, out layer))
                {
                    if (s_NextUserLayer > 31) return -1;
                    s_Layers[layerName] = layer = s_NextUserLayer++;
                }
                return layer;
            }
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
