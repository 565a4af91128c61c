// Stands in for the core of UnityEngine.Camera: Camera.main, the projection (perspective or
// orthographic) and the world/screen/viewport conversions, all from the same matrices. Rendering
// members are in CameraRendering.cs. The frame step sends OnPreCull/OnPreRender/OnPostRender.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2
    }

    public partial class Camera : Behaviour
    {
        internal static readonly List<Camera> s_Cameras = new List<Camera>();

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);

        internal override void StandInAttached() { s_Cameras.Add(this); }
        internal override void StandInDetached() { s_Cameras.RemoveAll(x => ReferenceEquals(x, this)); }

        /// <summary>The first enabled camera tagged "MainCamera" on an active object.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in s_Cameras)
                    if (!c.m_Destroyed && c.m_Enabled && c.m_GameObject.activeInHierarchy && c.m_GameObject.CompareTag("MainCamera"))
                        return c;
                return null;
            }
        }

        /// <summary>Enabled cameras on active objects, by depth.</summary>
        public static Camera[] allCameras
        {
            get
            {
                var list = new List<Camera>();
                foreach (Camera c in s_Cameras)
                    if (!c.m_Destroyed && c.m_Enabled && c.m_GameObject.activeInHierarchy) list.Add(c);
                list.Sort((a, b) => a.depth.CompareTo(b.depth));
                return list.ToArray();
            }
        }

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (!orthographic) return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
                float h = orthographicSize, w = h * aspect;
                return Matrix4x4.Ortho(-w, w, -h, h, nearClipPlane, farClipPlane);
            }
        }

        /// <summary>World to camera space (camera looks down -z, as in OpenGL).</summary>
        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                Transform t = transform;
                Matrix4x4 worldToLocal = Matrix4x4.Rotate(Quaternion.Inverse(t.rotation)) * Matrix4x4.Translate(-t.position);
                return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * worldToLocal;
            }
        }

        public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }

        /// <summary>Screen pixels; z = distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 view = worldToCameraMatrix.MultiplyPoint3x4(position);
            Vector4 clip = projectionMatrix * new Vector4(view.x, view.y, view.z, 1f);
            float w = clip.w != 0f ? clip.w : 1f;
            return new Vector3((clip.x / w + 1f) * 0.5f * Screen.width, (clip.y / w + 1f) * 0.5f * Screen.height, -view.z);
        }

        /// <summary>The world point at screen pixel (x, y) and distance z in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 ndc = new Vector3(position.x / Screen.width * 2f - 1f, position.y / Screen.height * 2f - 1f, -1f);
            Vector3 view = projectionMatrix.inverse.MultiplyPoint(ndc);
            if (orthographic) view.z = -position.z;
            else if (view.z != 0f) view *= position.z / -view.z;
            return cameraToWorldMatrix.MultiplyPoint3x4(view);
        }

        /// <summary>From the near plane through the screen point.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f));
            return new Ray(near, far - near);
        }
    }
}
