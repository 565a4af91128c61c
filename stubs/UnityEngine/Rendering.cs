// Stand-in for Unity's rendering types, kept as data: renderers, meshes, materials, shaders,
// textures, sprites, projector, light, TextMesh, Graphics/GL (drawing does nothing),
// GeometryUtility (real frustum math), UnityEngine.Rendering (CommandBuffer records nothing) and
// the scriptable render pipeline types of UnityEngine.Experimental.Rendering (never run).
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    /// <summary>
    /// Keeps rendering state as plain values that can be set and read back: materials and property
    /// blocks store shader properties by id, renderers copy blocks and instance materials, and
    /// Shader.Find never fails, where Unity returns null for a shader it cannot find.
    /// </summary>
    public enum FilterMode
    {
        Bilinear = 1
    }

    public enum TextureWrapMode
    {
        Clamp = 1
    }

    public enum RenderTextureFormat
    {
        Default = 7,
        R8 = 16
    }

    // Shader property values by property id, shared by Material and MaterialPropertyBlock.
    internal sealed class ShaderProperties
    {
        readonly Dictionary<int, object> m_Values = new Dictionary<int, object>();

        public void Set(int nameID, object value)
        {
            m_Values[nameID] = value;
        }

        public T Get<T>(int nameID)
        {
            object value;
            return m_Values.TryGetValue(nameID, out value) && value is T ? (T)value : default(T);
        }

        public void Clear()
        {
            m_Values.Clear();
        }

        public void CopyFrom(ShaderProperties other)
        {
            m_Values.Clear();
            foreach (var pair in other.m_Values)
                m_Values[pair.Key] = pair.Value;
        }
    }

    public partial class Shader : Object
    {
        static readonly Dictionary<string, int> s_PropertyIds = new Dictionary<string, int>();

        Shader()
        {
        }

        // A blank shader of that name (shaders are missing art).
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }

        public static int PropertyToID(string name)
        {
            lock (s_PropertyIds)
            {
                int id;
                if (!s_PropertyIds.TryGetValue(name, out id))
                {
                    // Ids count up from 1 in order of first request, so a name's id depends on
                    // which names were asked for before it.
                    id = s_PropertyIds.Count + 1;
                    s_PropertyIds.Add(name, id);
                }
                return id;
            }
        }

        // Opaque geometry queue.
        public int renderQueue
        {
            // Every shader reports 2000 whatever it is; Unity takes the queue from the shader's
            // Queue tag.
            get { return 2000; }
        }
    }

    public partial class Material : Object
    {
        [NonSerialized] readonly ShaderProperties m_Properties = new ShaderProperties();
        Shader m_Shader;
        int m_RenderQueue = -1;
        bool m_EnableInstancing;

        Material()
        {
        }

        public Material(Shader shader)
        {
            m_Shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            m_Shader = source.m_Shader;
            m_RenderQueue = source.m_RenderQueue;
            m_EnableInstancing = source.m_EnableInstancing;
            m_Properties.CopyFrom(source.m_Properties);
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        // The shader's queue unless set.
        public int renderQueue
        {
            get { return m_RenderQueue >= 0 ? m_RenderQueue : (m_Shader != null ? m_Shader.renderQueue : 2000); }
            set { m_RenderQueue = value; }
        }

        public bool enableInstancing
        {
            get { return m_EnableInstancing; }
            set { m_EnableInstancing = value; }
        }

        public bool SetPass(int pass)
        {
            // Always reports success and sets nothing up; in Unity it readies the pass for
            // immediate drawing and can return false.
            return true;
        }

        public void SetColor(int nameID, Color value) { m_Properties.Set(nameID, value); }
        public void SetFloat(string name, float value) { m_Properties.Set(Shader.PropertyToID(name), value); }
        public void SetVector(string name, Vector4 value) { m_Properties.Set(Shader.PropertyToID(name), value); }
        public void SetVector(int nameID, Vector4 value) { m_Properties.Set(nameID, value); }
        public Vector4 GetVector(string name) { return m_Properties.Get<Vector4>(Shader.PropertyToID(name)); }
        public void SetTexture(string name, Texture value) { m_Properties.Set(Shader.PropertyToID(name), value); }
        public Texture GetTexture(string name) { return m_Properties.Get<Texture>(Shader.PropertyToID(name)); }
    }

    public sealed partial class MaterialPropertyBlock
    {
        internal readonly ShaderProperties properties = new ShaderProperties();

        public void Clear() { properties.Clear(); }

        public void SetColor(string name, Color value) { properties.Set(Shader.PropertyToID(name), value); }
        public Color GetColor(string name) { return properties.Get<Color>(Shader.PropertyToID(name)); }
        public void SetTexture(string name, Texture value) { properties.Set(Shader.PropertyToID(name), value); }
    }

    public partial class Texture : Object
    {
        protected Texture()
        {
        }

        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public sealed partial class Texture2D : Texture
    {
        Texture2D()
        {
        }

        /// <summary>
        /// Width and height are dropped, so this texture has no size or pixels, unlike Unity's
        /// Texture2D.
        /// </summary>
        public Texture2D(int width, int height)
        {
        }
    }

    public partial class RenderTexture : Texture
    {
        RenderTexture()
        {
        }

        public int antiAliasing { get; set; } = 1;

        /// <summary>
        /// All arguments are ignored and each call makes a new texture; Unity reuses pooled
        /// temporaries of the requested size and format.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default)
        {
            return new RenderTexture();
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
        }
    }

    public sealed partial class Sprite : Object
    {
        Sprite()
        {
        }
    }

    public partial struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public sealed partial class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        Bounds m_Bounds;

        public Mesh()
        {
        }

        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set { m_Vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }
        }

        public int vertexCount
        {
            get { return m_Vertices.Length; }
        }

        public Bounds bounds
        {
            get { return m_Bounds; }
            set { m_Bounds = value; }
        }

        public void Clear()
        {
            m_Vertices = new Vector3[0];
            m_Bounds = new Bounds(Vector3.zero, Vector3.zero);
        }

        // Nothing draws the mesh, so its colours are not kept.
        public void SetColors(List<Color32> inColors)
        {
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0)
            {
                m_Bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            m_Bounds = BoundsOf(m_Vertices, Matrix4x4.identity);
        }

        // Joins the meshes' vertices into this one, each moved by its transform.
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
        {
            var vertices = new List<Vector3>();
            foreach (CombineInstance instance in combine)
            {
                Mesh mesh = instance.mesh;
                if (mesh == null)
                    continue;
                foreach (Vector3 v in mesh.m_Vertices)
                    vertices.Add(useMatrices ? instance.transform.MultiplyPoint3x4(v) : v);
            }
            m_Vertices = vertices.ToArray();
            RecalculateBounds();
        }

        // Axis-aligned box around the points after the matrix.
        internal static Bounds BoundsOf(IEnumerable<Vector3> points, Matrix4x4 matrix)
        {
            bool first = true;
            Vector3 min = Vector3.zero;
            Vector3 max = Vector3.zero;
            foreach (Vector3 point in points)
            {
                Vector3 p = matrix.MultiplyPoint3x4(point);
                if (first)
                {
                    min = max = p;
                    first = false;
                    continue;
                }
                min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
                max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }

    public sealed partial class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;

        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set { m_Mesh = value; }
        }
    }

    public partial class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material m_Material;
        [SerializeField] ShadowCastingMode m_CastShadows = ShadowCastingMode.On;
        [SerializeField] bool m_ReceiveShadows = true;
        [NonSerialized] Material m_InstancedMaterial;
        [NonSerialized] MaterialPropertyBlock m_PropertyBlock;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public Material sharedMaterial
        {
            get { return m_Material; }
            set { m_Material = value; }
        }

        // This renderer's own copy of the shared material, made on first use (as in Unity).
        public Material material
        {
            get
            {
                if (m_Material == null)
                    return null;
                if (m_InstancedMaterial == null || m_Material != m_InstancedMaterial)
                {
                    m_InstancedMaterial = new Material(m_Material) { name = m_Material.name + " (Instance)" };
                    m_Material = m_InstancedMaterial;
                }
                return m_InstancedMaterial;
            }
            set { m_Material = value; }
        }

        public ShadowCastingMode shadowCastingMode
        {
            get { return m_CastShadows; }
            set { m_CastShadows = value; }
        }

        public bool receiveShadows
        {
            get { return m_ReceiveShadows; }
            set { m_ReceiveShadows = value; }
        }

        // World box of the object's mesh (a point at the object's position without one).
        public Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                Mesh mesh = filter != null ? filter.sharedMesh : null;
                // A SpriteRenderer, having no MeshFilter, gets a zero-size box here, where Unity
                // measures its sprite.
                if (mesh == null)
                    return new Bounds(transform.position, Vector3.zero);
                Bounds local = mesh.bounds;
                Vector3 c = local.center;
                Vector3 e = local.extents;
                var corners = new Vector3[8];
                for (int i = 0; i < 8; i++)
                {
                    corners[i] = new Vector3(
                        c.x + ((i & 1) == 0 ? -e.x : e.x),
                        c.y + ((i & 2) == 0 ? -e.y : e.y),
                        c.z + ((i & 4) == 0 ? -e.z : e.z));
                }
                return Mesh.BoundsOf(corners, transform.localToWorldMatrix);
            }
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            if (properties == null)
            {
                m_PropertyBlock = null;
                return;
            }
            if (m_PropertyBlock == null)
                m_PropertyBlock = new MaterialPropertyBlock();
            m_PropertyBlock.properties.CopyFrom(properties.properties);
        }

        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            if (m_PropertyBlock == null)
                dest.Clear();
            else
                dest.properties.CopyFrom(m_PropertyBlock.properties);
        }
    }

    public partial class MeshRenderer : Renderer
    {
    }

    public sealed partial class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }
    }

    public sealed partial class Projector : Behaviour
    {
        [SerializeField] float m_NearClipPlane = 0.1f;
        [SerializeField] float m_FarClipPlane = 100f;
        [SerializeField] float m_AspectRatio = 1f;
        [SerializeField] bool m_Orthographic;
        [SerializeField] float m_OrthographicSize = 10f;
        [SerializeField] int m_IgnoreLayers;
        [SerializeField] Material m_Material;

        public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }
        public float farClipPlane { get { return m_FarClipPlane; } set { m_FarClipPlane = value; } }
        public float aspectRatio { get { return m_AspectRatio; } set { m_AspectRatio = value; } }
        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public int ignoreLayers { get { return m_IgnoreLayers; } set { m_IgnoreLayers = value; } }
        public Material material { get { return m_Material; } set { m_Material = value; } }
    }

    public sealed partial class Light : Behaviour
    {
        [SerializeField] float m_Intensity = 1f;

        public float intensity { get { return m_Intensity; } set { m_Intensity = value; } }
    }

    public sealed partial class TextMesh : Component
    {
        [SerializeField] string m_Text = string.Empty;
        [SerializeField] Color m_Color = Color.white;

        public string text { get { return m_Text; } set { m_Text = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public sealed partial class Graphics
    {
        public static void DrawMeshNow(Mesh mesh, Vector3 position, Quaternion rotation) { }
        public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix) { }
        public static void SetRenderTarget(RenderTexture rt) { }
    }

    public sealed partial class GL
    {
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1f) { }
    }

    public sealed partial class GeometryUtility
    {
        // The six planes (left, right, bottom, top, near, far) of the camera's view, normals
        // pointing inwards.
        public static void CalculateFrustumPlanes(Camera camera, Plane[] planes)
        {
            CalculateFrustumPlanes(camera.projectionMatrix * camera.worldToCameraMatrix, planes);
        }

        public static void CalculateFrustumPlanes(Matrix4x4 worldToProjectionMatrix, Plane[] planes)
        {
            Matrix4x4 m = worldToProjectionMatrix;
            for (int i = 0; i < 6; i++)
            {
                int row = i / 2;
                float sign = i % 2 == 0 ? 1f : -1f;
                var normal = new Vector3(m[3, 0] + sign * m[row, 0], m[3, 1] + sign * m[row, 1], m[3, 2] + sign * m[row, 2]);
                float distance = m[3, 3] + sign * m[row, 3];
                float length = normal.magnitude;
                planes[i] = new Plane(normal / length, distance / length);
            }
        }

        // False when the box lies wholly behind one of the planes.
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            Vector3 center = bounds.center;
            Vector3 extents = bounds.extents;
            foreach (Plane plane in planes)
            {
                Vector3 n = plane.normal;
                float radius = extents.x * Mathf.Abs(n.x) + extents.y * Mathf.Abs(n.y) + extents.z * Mathf.Abs(n.z);
                if (Vector3.Dot(n, center) + plane.distance + radius < 0)
                    return false;
            }
            return true;
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1
    }

    public enum CameraEvent
    {
        BeforeImageEffectsOpaque = 12
    }

    public partial class CommandBuffer : IDisposable
    {
        public void Clear() { }
        public void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int submeshIndex = 0, int shaderPass = -1) { }
        public void DrawMeshInstanced(Mesh mesh, int submeshIndex, Material material, int shaderPass, Matrix4x4[] matrices, int count) { }
        public void ClearRenderTarget(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1f) { }
        public void Dispose() { }
    }
}

namespace UnityEngine.Experimental.Rendering
{
    public interface IRenderPipeline : IDisposable
    {
        bool disposed { get; }
        void Render(ScriptableRenderContext renderContext, Camera[] cameras);
    }

    public abstract partial class RenderPipelineAsset : ScriptableObject
    {
        protected abstract IRenderPipeline InternalCreatePipeline();
    }

    public abstract partial class RenderPipeline : IRenderPipeline
    {
        public bool disposed { get; private set; }

        public virtual void Render(ScriptableRenderContext renderContext, Camera[] cameras)
        {
            if (disposed)
                throw new ObjectDisposedException(string.Format("{0} has been disposed. Do not call Render on disposed RenderLoops.", this));
        }

        public virtual void Dispose()
        {
            disposed = true;
        }
    }

    public partial struct ScriptableRenderContext
    {
        public void SetupCameraProperties(Camera camera) { }
        public void ExecuteCommandBuffer(CommandBuffer commandBuffer) { }
        public void DrawRenderers(FilterResults renderers, ref DrawRendererSettings drawSettings, FilterRenderersSettings filterSettings) { }
        public void Submit() { }
    }

    public partial struct ScriptableCullingParameters
    {
        public int cullingMask { get; set; }
    }

    public partial struct FilterResults
    {
    }

    public partial struct CullResults
    {
        public FilterResults visibleRenderers;

        public static bool GetCullingParameters(Camera camera, out ScriptableCullingParameters cullingParameters)
        {
            cullingParameters = new ScriptableCullingParameters();
            if (camera == null)
                return false;
            cullingParameters.cullingMask = camera.cullingMask;
            return true;
        }

        /// <summary>
        /// Returns an empty result whatever the parameters, so no renderer is ever listed as
        /// visible; Unity culls the scene against the camera.
        /// </summary>
        public static CullResults Cull(ref ScriptableCullingParameters parameters, ScriptableRenderContext renderLoop)
        {
            return new CullResults();
        }
    }

    public partial struct ShaderPassName
    {
        /// <summary>
        /// The name is not kept.
        /// </summary>
        public ShaderPassName(string name)
        {
        }
    }

    [Flags]
    public enum SortFlags
    {
        SortingLayer = 1,
        RenderQueue = 2,
        QuantizedFrontToBack = 8,
        OptimizeStateChanges = 16,
        CanvasOrder = 32,
        CommonOpaque = SortingLayer | RenderQueue | QuantizedFrontToBack | OptimizeStateChanges | CanvasOrder
    }

    [Flags]
    public enum DrawRendererFlags
    {
        None = 0,
        EnableDynamicBatching = 1,
        EnableInstancing = 2
    }

    [Flags]
    public enum RendererConfiguration
    {
        None = 0
    }

    public partial struct DrawRendererSortSettings
    {
        public SortFlags flags;
    }

    public partial struct DrawRendererSettings
    {
        // A field, so that `settings.sorting.flags = ...` writes into it.
        public DrawRendererSortSettings sorting;

        public DrawRendererSettings(Camera camera, ShaderPassName shaderPassName)
        {
            sorting = new DrawRendererSortSettings();
            flags = DrawRendererFlags.None;
            rendererConfiguration = RendererConfiguration.None;
        }

        public DrawRendererFlags flags { get; set; }
        public RendererConfiguration rendererConfiguration { get; set; }

        public void SetOverrideMaterial(Material mat, int passIndex) { }
    }

    public partial struct RenderQueueRange
    {
        public int min { get; set; }
        public int max { get; set; }

        public static RenderQueueRange opaque
        {
            get { return new RenderQueueRange { min = 0, max = 2500 }; }
        }
    }

    public partial struct FilterRenderersSettings
    {
        public FilterRenderersSettings(bool initializeValues = false)
        {
            renderQueueRange = initializeValues ? new RenderQueueRange { min = 0, max = 5000 } : new RenderQueueRange();
        }

        public RenderQueueRange renderQueueRange { get; set; }
    }
}
