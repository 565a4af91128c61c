// Stand-in for UnityEngine.UIVertex and UnityEngine.UI.VertexHelper: what a graphic fills in
// OnPopulateMesh. Nothing draws the mesh, so the vertices are dropped.
namespace UnityEngine
{
    public partial struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }
}

namespace UnityEngine.UI
{
    public partial class VertexHelper
    {
        public void Clear() { }

        public void AddUIVertexQuad(UIVertex[] verts) { }
    }
}
