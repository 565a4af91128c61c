// Stand-in for UnityEngine.UI.Graphic and MaskableGraphic. Nothing is drawn, but a graphic whose
// vertices are dirty rebuilds its mesh once a frame (OnPopulateMesh, then the IMeshModifier
// components of its object), as Unity's canvas update does; the mesh itself is dropped.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract partial class Graphic : UIBehaviour
    {
        static readonly List<Graphic> s_Dirty = new List<Graphic>();
        static Material s_DefaultUI;

        [SerializeField] protected Material m_Material;
        [SerializeField] Color m_Color = Color.white;

        // Set between OnEnable and OnDisable; prefab objects never get it, so they never rebuild.
        [NonSerialized] bool m_Registered;

        static Graphic()
        {
            StandIn.OnFrame += deltaTime => RebuildDirtyGraphics();
            StandIn.OnReset += () => { s_Dirty.Clear(); s_DefaultUI = null; };
        }

        public static Material defaultGraphicMaterial
        {
            get { return s_DefaultUI ?? (s_DefaultUI = new Material(Shader.Find("UI/Default"))); }
        }

        public virtual Material defaultMaterial
        {
            get { return defaultGraphicMaterial; }
        }

        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultMaterial; }
            set
            {
                if (m_Material == value)
                    return;
                m_Material = value;
                SetMaterialDirty();
            }
        }

        public virtual Color color
        {
            get { return m_Color; }
            set
            {
                if (m_Color == value)
                    return;
                m_Color = value;
                SetVerticesDirty();
            }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        /// <summary>
        /// Returns the plain rect here; Unity snaps it to pixels when the canvas is pixel perfect.
        /// </summary>
        public Rect GetPixelAdjustedRect()
        {
            RectTransform rt = rectTransform;
            return rt != null ? rt.rect : new Rect(0, 0, 0, 0);
        }

        /// <summary>
        /// Unity's SetAllDirty also marks the layout dirty; this stub has no layout pass.
        /// </summary>
        public virtual void SetAllDirty()
        {
            SetVerticesDirty();
            SetMaterialDirty();
        }

        /// <summary>
        /// Unity also calls the registered dirty-vertices callbacks here; this stub keeps none and
        /// only queues the rebuild.
        /// </summary>
        public virtual void SetVerticesDirty()
        {
            if (m_Registered && !s_Dirty.Contains(this))
                s_Dirty.Add(this);
        }

        /// <summary>
        /// Empty in this stub, unlike Unity, which queues a material update and calls the
        /// dirty-material callbacks.
        /// </summary>
        public virtual void SetMaterialDirty()
        {
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            m_Registered = true;
            SetAllDirty();
        }

        protected override void OnDisable()
        {
            m_Registered = false;
            s_Dirty.Remove(this);
            base.OnDisable();
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
        }

        void UpdateGeometry()
        {
            var vh = new VertexHelper();
            OnPopulateMesh(vh);
            // Every modifier is called; each checks IsActive itself, as in Unity.
            foreach (var component in GetComponents<Component>())
            {
                if (component is IMeshModifier modifier)
                    modifier.ModifyMesh(vh);
            }
        }

        static void RebuildDirtyGraphics()
        {
            if (s_Dirty.Count == 0)
                return;
            var dirty = s_Dirty.ToArray();
            s_Dirty.Clear();
            foreach (var graphic in dirty)
            {
                if (graphic == null || !graphic.IsActive())
                    continue;
                try
                {
                    graphic.UpdateGeometry();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    public abstract partial class MaskableGraphic : Graphic
    {
    }

    public interface IMeshModifier
    {
        void ModifyMesh(VertexHelper verts);
    }

    public abstract partial class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        protected Graphic graphic
        {
            get { return GetComponent<Graphic>(); }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (graphic != null)
                graphic.SetVerticesDirty();
        }

        protected override void OnDisable()
        {
            if (graphic != null)
                graphic.SetVerticesDirty();
            base.OnDisable();
        }

        // Unity's older overload, which the canvas no longer calls.
        public virtual void ModifyMesh(Mesh mesh)
        {
        }

        public abstract void ModifyMesh(VertexHelper vh);
    }
}
