// Stand-in for the rendering members of UnityEngine.Camera (the core is in Camera.cs): the culling
// mask, target texture and culling matrix are kept; nothing is rendered.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public partial class Camera
    {
        [SerializeField] int m_CullingMask = -1;
        [SerializeField] RenderTexture m_TargetTexture;
        [System.NonSerialized] bool m_HasCullingMatrix;
        [System.NonSerialized] Matrix4x4 m_CullingMatrix;

        public int cullingMask
        {
            get { return m_CullingMask; }
            set { m_CullingMask = value; }
        }

        public RenderTexture targetTexture
        {
            get { return m_TargetTexture; }
            set { m_TargetTexture = value; }
        }

        // Projection times view unless set.
        public Matrix4x4 cullingMatrix
        {
            get { return m_HasCullingMatrix ? m_CullingMatrix : projectionMatrix * worldToCameraMatrix; }
            set { m_CullingMatrix = value; m_HasCullingMatrix = true; }
        }

        public void ResetCullingMatrix()
        {
            m_HasCullingMatrix = false;
        }

        public void SetReplacementShader(Shader shader, string replacementTag) { }

        public void AddCommandBuffer(CameraEvent evt, CommandBuffer buffer) { }

        public void RemoveAllCommandBuffers() { }
    }
}
