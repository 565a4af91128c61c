// Stand-in for UnityEngine.Canvas, RenderMode and CanvasGroup: the settings the UI code reads.
// A root overlay canvas covers the screen: its rect spans Screen.width x Screen.height divided by
// scaleFactor, its scale is scaleFactor and its centre is the screen's centre, so its world space
// is in screen pixels (what RectTransformUtility assumes for a null camera). Like Unity, it is
// put back in place every frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    public sealed partial class Canvas : Behaviour
    {
        static readonly List<Canvas> s_Canvases = new List<Canvas>();

        static Canvas()
        {
            StandIn.OnFrame += deltaTime =>
            {
                foreach (Canvas canvas in s_Canvases.ToArray())
                {
                    if (canvas.isActiveAndEnabled)
                        canvas.UpdateOverlayRect();
                }
            };
            StandIn.OnReset += () => s_Canvases.Clear();
        }

        [SerializeField] RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
        [SerializeField] Camera m_Camera;
        [SerializeField] float m_ScaleFactor = 1f;

        public RenderMode renderMode
        {
            get { return m_RenderMode; }
            set { m_RenderMode = value; UpdateOverlayRect(); }
        }

        public Camera worldCamera
        {
            get { return m_Camera; }
            set { m_Camera = value; }
        }

        public float scaleFactor
        {
            get { return m_ScaleFactor; }
            set { m_ScaleFactor = value; UpdateOverlayRect(); }
        }

        internal override void StandInAttached()
        {
            s_Canvases.Add(this);
        }

        internal override void StandInDetached()
        {
            s_Canvases.Remove(this);
        }

        // Places a root overlay canvas over the screen (see the top comment).
        void UpdateOverlayRect()
        {
            if (transform == null || m_RenderMode != RenderMode.ScreenSpaceOverlay || transform.parent != null)
                return;
            float scale = m_ScaleFactor > 0 ? m_ScaleFactor : 1f;
            transform.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
            transform.rotation = Quaternion.identity;
            transform.localScale = new Vector3(scale, scale, scale);
            RectTransform rt = transform as RectTransform;
            if (rt != null)
                rt.sizeDelta = new Vector2(Screen.width / scale, Screen.height / scale);
        }
    }

    public sealed partial class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1f;
        [SerializeField] bool m_Interactable = true;
        [SerializeField] bool m_BlocksRaycasts = true;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = value; }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public bool blocksRaycasts
        {
            get { return m_BlocksRaycasts; }
            set { m_BlocksRaycasts = value; }
        }
    }
}
