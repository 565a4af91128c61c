/*
 * Renders a shadow map into a small render texture with a camera added at runtime, and projects
 * that texture onto the scene through the attached Projector. Update waits for the performance
 * test, then picks a quality tier. It either builds the texture, projector and camera and sets up
 * one of four draw modes, or destroys the object when that tier disables shadows. Each LateUpdate
 * moves the rig over the followed target along the light direction. In CommandBuffer mode it also
 * rebuilds the buffer from ShadowManager's mesh groups, using pooled lists, arrays and meshes.
 * Graphics mode draws in OnPostRender, Camera mode uses a replacement shader, and SRP mode is
 * drawn by ShadowPipeInstance.
 */
using UnityEngine;
using UnityEngine.Rendering;
using ProfilerDataExporter;
using System.Collections.Generic;

[RequireComponent(typeof(Projector))]
public class ProjectorShadow : MonoBehaviour
{
    public PerformanceTest performanceTest;

    public ProjectorShadowTierSetting tier1;

    public ProjectorShadowTierSetting tier2;

    public ProjectorShadowTierSetting tier3;

    public Light directionalLight;

    public Transform follow;

    public Shader replaceShader;

    public DrawShadowMode drawShadowMode;

    public bool useInstancing;

    /// <summary>
    /// _init becomes true only after Setup completes, and every callback below returns early while
    /// it is false.
    /// </summary>
    private bool _init;

    /// <summary>
    /// Chosen once from performanceTest.quality. It stays null until the test is done, so
    /// ActiveTier returns null before then.
    /// </summary>
    private ProjectorShadowTierSetting _activeTier;

    private RenderTexture _shadowRenderTexture;

    private Projector _shadowProjector;

    private Camera _shadowCamera;

    private CommandBuffer _commandBuffer;

    private Material _replaceMaterial;

    public ProjectorShadowTierSetting ActiveTier
    {
        get { return _activeTier; }
    }

    public Camera ShadowCamera
    {
        get { return _shadowCamera; }
    }

    public Material ReplaceMaterial
    {
        get { return _replaceMaterial; }
    }

    /// <summary>
    /// Polls every frame until performanceTest.testDone is set. After that, _init stops it early,
    /// so the tier choice and Setup run at most once.
    /// </summary>
    private void Update()
    {
        if (_init) return;

        if (performanceTest.testDone)
        {
            InitPerformanceSetting();

            if (_activeTier.enableProjectorShadow)
            {
                Setup();
            }
            else
            {
                Destroy(gameObject);
                // Left uninitialised, so LateUpdate does nothing until the deferred destroy.
                return;
            }

            _init = true;
        }
    }

    private void LateUpdate()
    {
        if (!_init) return;

        if (follow != null)
        {
            Vector3 shadowPosition = follow.position + _activeTier.offset;

            // Moves the rig back along the light direction by half of near plus far, so the target
            // sits midway in the clip range. For example, with near 0.1 and far 20 it moves back
            // 10.05 units.
            transform.position = shadowPosition - directionalLight.transform.forward * ((_shadowProjector.nearClipPlane +
                _shadowProjector.farClipPlane) * 0.5f);

            // World forward is used as the up vector, so the rotation stays defined when the light
            // points straight down. In that case world up would be parallel to the view direction.
            transform.LookAt(shadowPosition, Vector3.forward);
        }

        // The buffer is rebuilt every frame because visibility and transforms change. The shadow
        // camera runs it at BeforeImageEffectsOpaque.
        if (drawShadowMode == DrawShadowMode.CommandBuffer)
        {
            FillCommandBuffer();
        }
    }

    private void OnPreRender()
    {
        if (!_init) return;

        if (drawShadowMode == DrawShadowMode.Camera)
        {
        }
    }

    /// <summary>
    /// This fires for the shadow camera because SetupCamera adds that camera to this same
    /// GameObject.
    /// </summary>
    private void OnPostRender()
    {
        if (!_init) return;

        if (drawShadowMode == DrawShadowMode.Camera)
        {
        }

        if (drawShadowMode == DrawShadowMode.Graphics)
        {
            GraphicsDrawShadowMap();
        }
    }

    /// <summary>
    /// Releases the temporary render texture, the replacement material and the command buffer.
    /// This only happens if Setup ran, because _init is set only after it.
    /// </summary>
    private void OnDestroy()
    {
        if (!_init) return;

        Release();
    }

    /// <summary>
    /// Does nothing until Setup has run. When the shadow is activated, the shadow texture is bound
    /// to the projector material again.
    /// </summary>
    public void ActiveShadow(bool active)
    {
        if (!_init) return;

        gameObject.SetActive(active);

        if (active)
        {
            _shadowProjector.material.SetTexture("_ShadowTex", _shadowRenderTexture);
        }
    }

    /// <summary>
    /// Low, Medium and High map to tier1, tier2 and tier3. Any other quality value falls back to
    /// tier2.
    /// </summary>
    private void InitPerformanceSetting()
    {
        switch (performanceTest.quality)
        {
            case PerformanceQuality.Low:
            {
                _activeTier = tier1;
                break;
            }
            case PerformanceQuality.Medium:
            {
                _activeTier = tier2;
                break;
            }
            case PerformanceQuality.High:
            {
                _activeTier = tier3;
                break;
            }
            default:
                {
                    _activeTier = tier2;
                    break;
                }
        }
    }

    /// <summary>
    /// The order matters. The projector binds the texture, the camera copies the projector's clip
    /// planes and renders into the texture, and the draw mode configures that camera.
    /// </summary>
    private void Setup()
    {
        SetupRenderTexture();

        SetupProjector();

        SetupCamera();

        SwitchDrawShadowMode();
    }

    private void SetupRenderTexture()
    {
        // A temporary texture with no depth buffer and a single 8-bit channel. It must be returned
        // with ReleaseTemporary, which Release does.
        _shadowRenderTexture = RenderTexture.GetTemporary(_activeTier.renderTextureWidth, _activeTier.renderTextureHeight,
            0, RenderTextureFormat.R8);

        _shadowRenderTexture.name = "Shadow";
        _shadowRenderTexture.antiAliasing = 1;
        _shadowRenderTexture.filterMode = FilterMode.Bilinear;
        _shadowRenderTexture.wrapMode = TextureWrapMode.Clamp;
    }

    private void SetupProjector()
    {
        _shadowProjector = GetComponent<Projector>();

        _shadowProjector.enabled = true;
        _shadowProjector.orthographic = true;
        _shadowProjector.orthographicSize = _activeTier.projectorSize;
        _shadowProjector.material.SetTexture("_ShadowTex", _shadowRenderTexture);
        _shadowProjector.ignoreLayers = _activeTier.layerIgnore;
        // The float cast avoids integer division: 640 by 480 gives 1.333 instead of 1.
        _shadowProjector.aspectRatio = (float)_activeTier.renderTextureWidth / _activeTier.renderTextureHeight;
    }

    private void SetupCamera()
    {
        // The camera sits on the projector's object, so it shares the position and rotation set in
        // LateUpdate.
        _shadowCamera = gameObject.AddComponent<Camera>();

        // Clears to black every frame, so texels that no caster touches stay black.
        _shadowCamera.clearFlags = CameraClearFlags.SolidColor;
        _shadowCamera.backgroundColor = Color.black;
        _shadowCamera.orthographic = true;
        _shadowCamera.orthographicSize = _activeTier.projectorSize;
        // A depth of -100 renders this camera before cameras with a higher depth.
        _shadowCamera.depth = -100;
        _shadowCamera.nearClipPlane = _shadowProjector.nearClipPlane;
        _shadowCamera.farClipPlane = _shadowProjector.farClipPlane;
        _shadowCamera.targetTexture = _shadowRenderTexture;
    }

    /// <summary>
    /// Each branch creates the replacement material if it does not exist yet. Instancing is enabled
    /// only when useInstancing is set and the platform supports it.
    /// </summary>
    private void SwitchDrawShadowMode()
    {
        switch (drawShadowMode)
        {
            case DrawShadowMode.Camera:
            {
                // The camera renders the caster layers itself, swapping each object's shader for
                // replaceShader by matching RenderType tags.
                _shadowCamera.cullingMask = _activeTier.layerCaster;
                _shadowCamera.SetReplacementShader(replaceShader, "RenderType");
                if (_replaceMaterial == null)
                {
                    _replaceMaterial = new Material(replaceShader);
                    _replaceMaterial.hideFlags = HideFlags.HideAndDontSave;
                    _replaceMaterial.enableInstancing = useInstancing && SystemInfo.supportsInstancing;
                }
                break;
            }
            case DrawShadowMode.CommandBuffer:
            {
                // A culling mask of 0 means the camera draws no scene objects, so all shadow
                // geometry comes from the command buffer.
                _shadowCamera.cullingMask = 0;

                // Removes any earlier buffer so that repeated calls never stack buffers on the
                // camera.
                _shadowCamera.RemoveAllCommandBuffers();
                if (_commandBuffer != null)
                {
                    _commandBuffer.Dispose();
                    _commandBuffer = null;
                }

                _commandBuffer = new CommandBuffer();
                _shadowCamera.AddCommandBuffer(CameraEvent.BeforeImageEffectsOpaque , _commandBuffer);

                if (_replaceMaterial == null)
                {
                    _replaceMaterial = new Material(replaceShader);
                    _replaceMaterial.hideFlags = HideFlags.HideAndDontSave;
                    _replaceMaterial.enableInstancing = useInstancing && SystemInfo.supportsInstancing;
                }

                _frustomPlanes = new Plane[6];

                //筛选出可见的对象
                _matrixListPool = new ListPool<Matrix4x4>(new ListFactory<Matrix4x4>(matrixListCapacity), matrixListPoolInitCount);

                _fillMeshs = new Dictionary<Mesh, List<Matrix4x4>>();

                //进行Instancing绘制
                if (_replaceMaterial.enableInstancing)
                {
                    // Arrays hold maxInstancingMatrixCount matrices, which is the per-call chunk
                    // size used in DrawShadowMesh.
                    _matrixArrayPool = new ObjectPool<Matrix4x4[]>(new ArrayFactory<Matrix4x4>(maxInstancingMatrixCount), matrixArrayPoolInitCount);
                    _usedMatrixArrayList = new List<Matrix4x4[]>();
                }

                //进行合批的绘制
                _cachedCombineInstances = new CombineInstance[maxCombineInstanceCount];
                _meshPool = new ObjectPool<Mesh>(new BaseFactory<Mesh>(), meshPoolInitCount);
                _usedMeshs = new List<Mesh>();
                // _emptyMesh fills the unused combine slots, so CombineMeshes can always take the
                // whole fixed-size array.
                _emptyMesh = new Mesh();
                break;
            }
            case DrawShadowMode.Graphics:
                {
                    // The camera draws nothing itself; GraphicsDrawShadowMap issues the draws
                    // after the camera renders.
                    _shadowCamera.cullingMask = 0;

                    if (_replaceMaterial == null)
                    {
                        _replaceMaterial = new Material(replaceShader);
                        _replaceMaterial.hideFlags = HideFlags.HideAndDontSave;
                        _replaceMaterial.enableInstancing = useInstancing && SystemInfo.supportsInstancing;
                    }

                    _frustomPlanes = new Plane[6];
                    break;
                }
            case DrawShadowMode.SRP:
            {
                // ShadowPipeInstance replaces the culling mask with layerCaster, so this camera's
                // own mask stays 0.
                _shadowCamera.cullingMask = 0;

                if (_replaceMaterial == null)
                {
                    _replaceMaterial = new Material(replaceShader);
                    _replaceMaterial.hideFlags = HideFlags.HideAndDontSave;
                    _replaceMaterial.enableInstancing = useInstancing && SystemInfo.supportsInstancing;
                }
                break;
            }
        }
    }

    private void GraphicsDrawShadowMap()
    {
        // The frustum is recomputed on every render because LateUpdate may have moved the camera.
        GeometryUtility.CalculateFrustumPlanes(_shadowCamera, _frustomPlanes);

        Graphics.SetRenderTarget(_shadowRenderTexture);

        // Clears depth and color to black on the target set just above.
        GL.Clear(true, true, Color.black);

        // Pass 0 of the replacement material stays bound for every DrawMeshNow below.
        _replaceMaterial.SetPass(0);

        foreach (var unit in ShadowManager.Instance.Units)
        {
            foreach (var meshUnitData in unit.meshUnitDatas)
            {
                // Null entries are meshes that ShadowUnit skipped because they are not in render
                // queue 2000.
                if (meshUnitData == null || meshUnitData.cachedRenderer == null)
                {
                    continue;
                }

                bool isVisible = GeometryUtility.TestPlanesAABB(_frustomPlanes, meshUnitData.cachedRenderer.bounds);

                if (!isVisible)
                {
                    continue;
                }

                Graphics.DrawMeshNow(meshUnitData.cachedMesh, meshUnitData.cachedTransform.localToWorldMatrix);
            }
        }
    }

    /// <summary>
    /// These steps must run in this order. Cull fills _fillMeshs with pooled lists and
    /// DrawShadowMesh reads them. Clean returns the lists and empties the dictionary, so the next
    /// Cull can add the same meshes without duplicate-key errors.
    /// </summary>
    private void FillCommandBuffer()
    {
        //填充commandBuffer
        _commandBuffer.Clear();

        //1.筛选出可见对象
        Cull();

        //2.生成绘制命令
        DrawShadowMesh();

        //3.收尾操作
        Clean();
    }

    private Plane[] _frustomPlanes;
    private Dictionary<Mesh, List<Matrix4x4>> _fillMeshs;

    private ListPool<Matrix4x4> _matrixListPool;

    private const int matrixListCapacity = 8;

    private const int matrixListPoolInitCount = 5;

    private ObjectPool<Matrix4x4[]> _matrixArrayPool;

    private const int matrixArrayPoolInitCount = 5;

    private List<Matrix4x4[]> _usedMatrixArrayList;

    private const int maxInstancingMatrixCount = 20; //自定义该值是为了优化

    private CombineInstance[] _cachedCombineInstances;

    /// <summary>
    /// This is public and can be set in the Inspector, but it is read only when CommandBuffer mode
    /// is set up.
    /// </summary>
    public int maxCombineInstanceCount = 20;

    /// <summary>
    /// A mesh with at least this many vertices flushes the combine batch after each of its
    /// instances.
    /// </summary>
    private const int maxCombineVerticesCount = 300;

    private ObjectPool<Mesh> _meshPool;

    private const int meshPoolInitCount = 5;

    private List<Mesh> _usedMeshs;

    private Mesh _emptyMesh;

    /// <summary>
    /// 筛选出可绘制的对象
    /// </summary>
    void Cull()
    {
        // Adds one pooled list for every mesh key, even when none of that mesh's instances is
        // visible. The list holds the world matrices of instances whose renderer bounds touch the
        // shadow frustum.
        GeometryUtility.CalculateFrustumPlanes(_shadowCamera, _frustomPlanes);

        foreach (var kvp in ShadowManager.Instance.MeshGroup)
        {
            Mesh mesh = kvp.Key;
            var list = kvp.Value;

            //用于储存可绘制数据
            List<Matrix4x4> matrixList = _matrixListPool.Allocate();

            _fillMeshs.Add(mesh, matrixList);

            foreach (var item in list)
            {
                bool isVisible = GeometryUtility.TestPlanesAABB(_frustomPlanes, item.cachedRenderer.bounds);

                if (!isVisible)
                {
                    continue;
                }

                matrixList.Add(item.cachedTransform.localToWorldMatrix);
            }
        }
    }

    void Clean()
    {
        foreach (var kvp in _fillMeshs)
        {
            _matrixListPool.Free(kvp.Value);
        }

        _fillMeshs.Clear();
    }

    /// <summary>
    /// With instancing on, a mesh with two or more visible instances is drawn in instanced chunks.
    /// Everything else goes through a single combine batch shared across meshes, which is flushed
    /// when it fills or when a large mesh is added.
    /// </summary>
    void DrawShadowMesh()
    {
        int combineIndex = 0;

        foreach (var kvp in _fillMeshs)
        {
            Mesh cachedMesh = kvp.Key;

            var cachedMatrixList = kvp.Value;

            // Example: 45 visible matrices and arrays of 20 give three instanced draws of 20, 20
            // and 5. Count above 1 means the do-while body always runs on a non-empty list.
            if (_replaceMaterial.enableInstancing && cachedMatrixList.Count > 1)
            {
                int index = 0;

                do
                {
                    Matrix4x4[] matrixArray = _matrixArrayPool.Allocate();
                    
                    _usedMatrixArrayList.Add(matrixArray);

                    int matrixArrayCount = 0;

                    for (; matrixArrayCount < matrixArray.Length && index < cachedMatrixList.Count; matrixArrayCount++, index++)
                    {
                        matrixArray[matrixArrayCount] = cachedMatrixList[index];
                    }

                    _commandBuffer.DrawMeshInstanced(cachedMesh, 0 ,  _replaceMaterial, -1 , matrixArray , matrixArrayCount);

                } while (index < cachedMatrixList.Count);
            }
            else
            {
                for (int i = 0; i < cachedMatrixList.Count; i++)
                {
                    // combineIndex carries over between meshes, so one combined batch can mix
                    // instances of different meshes.
                    _cachedCombineInstances[combineIndex].mesh = cachedMesh;
                    _cachedCombineInstances[combineIndex].transform = cachedMatrixList[i];

                    combineIndex++;

                    // Example: with 20 slots, the twentieth small instance flushes the batch. A
                    // mesh with 300 or more vertices flushes right after its own instance, taking
                    // any pending instances with it.
                    if (combineIndex >= _cachedCombineInstances.Length || cachedMesh.vertexCount >= maxCombineVerticesCount)
                    {
                        DrawCombineMesh(combineIndex);

                        combineIndex = 0;
                    }
                }
            }
        }

        // Draws whatever partial batch is left.
        if (combineIndex > 0)
        {
            DrawCombineMesh(combineIndex);
        }

        // Arrays and meshes go back to their pools once recording is finished, so the next frame's
        // allocations reuse them.
        if (_replaceMaterial.enableInstancing)
        {
            foreach (var usedMatrixArray in _usedMatrixArrayList)
            {
                _matrixArrayPool.Free(usedMatrixArray);
            }

            _usedMatrixArrayList.Clear();
        }

        foreach (Mesh usedMesh in _usedMeshs)
        {
            _meshPool.Free(usedMesh);
        }

        _usedMeshs.Clear();
    }

    /// <summary>
    /// With two or more instances, pads the rest of the array with _emptyMesh and merges all slots
    /// into one pooled mesh. That mesh is drawn at identity because CombineMeshes bakes each slot's
    /// transform into it. A single instance is drawn directly with its own matrix.
    /// </summary>
    void DrawCombineMesh(int combineIndex)
    {
        if (combineIndex > 1)
        {
            for (; combineIndex < _cachedCombineInstances.Length; combineIndex++)
            {
                _cachedCombineInstances[combineIndex].mesh = _emptyMesh;
            }

            Mesh mesh = _meshPool.Allocate();

            _usedMeshs.Add(mesh);

            // Pooled meshes still hold the previous frame's geometry, so they are cleared before
            // combining.
            mesh.Clear();

            mesh.CombineMeshes(_cachedCombineInstances);

            _commandBuffer.DrawMesh(mesh , Matrix4x4.identity , _replaceMaterial);
        }
        else
        {
            _commandBuffer.DrawMesh(_cachedCombineInstances[0].mesh, _cachedCombineInstances[0].transform , _replaceMaterial);
        }
    }

    /// <summary>
    /// Returns the temporary texture and frees the material and command buffer created during
    /// setup.
    /// </summary>
    private void Release()
    {
        if (_shadowRenderTexture != null)
        {
            RenderTexture.ReleaseTemporary(_shadowRenderTexture);
        }

        _shadowRenderTexture = null;

        if (_replaceMaterial != null)
        {
            Destroy(_replaceMaterial);
        }

        if (_commandBuffer != null)
        {
            _commandBuffer.Dispose();
        }
    }


    /// <summary>
    /// Creates the arrays for the matrix array pool, all of the same length.
    /// </summary>
    private class ArrayFactory<T> : IFactory<T[]>
    {
        private readonly int _arraySize;

        public ArrayFactory(int arraySize)
        {
            _arraySize = arraySize;
        }

        public T[] Create()
        {
            return new T[_arraySize];
        }
    }
}
