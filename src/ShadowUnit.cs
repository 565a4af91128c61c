/*
 * Marks an object whose child meshes cast projector shadows. Awake caches the transform, mesh,
 * renderer and material of each child MeshFilter. It leaves a null slot where the material is not
 * in render queue 2000. OnEnable and OnDisable then register and unregister the unit with
 * ShadowManager.
 */
using UnityEngine;

public class ShadowUnit : MonoBehaviour
{
    public MeshUnitData[] meshUnitDatas;

    private void Awake()
    {
        MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();

        meshUnitDatas = new MeshUnitData[meshFilters.Length];

        for (int i = 0; i < meshFilters.Length; i++)
        {
            Renderer renderer = meshFilters[i].GetComponent<Renderer>();

            if (renderer.sharedMaterial.renderQueue == 2000)
            {
                meshUnitDatas[i] = new MeshUnitData()
                {
                    cachedTransform = meshFilters[i].transform,
                    cachedMesh = meshFilters[i].sharedMesh,
                    cachedRenderer = renderer,
                    cachedMaterial = renderer.sharedMaterial
                };
            }
            else
            {
                // The null keeps indices aligned with meshFilters; ShadowManager and
                // ProjectorShadow skip these slots.
                meshUnitDatas[i] = null;
            }
        }
    }

    private void OnEnable()
    {
        // ShadowManager.Instance must already be set here, because the call is not null-checked.
        ShadowManager.Instance.AddUnit(this);
    }

    private void OnDisable()
    {
        ShadowManager.Instance.RemoveUnit(this);
    }

}
public class MeshUnitData
{
    public Transform cachedTransform;

    public Mesh cachedMesh;

    public Renderer cachedRenderer;

    public Material cachedMaterial;
}
