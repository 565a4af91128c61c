/*
 * Scene-wide registry of shadow casters, read by ProjectorShadow and ShadowPipeInstance.
 * ShadowUnits add and remove themselves. Each add records the unit and files each of its non-null
 * mesh entries under its shared Mesh key, so the draws can be grouped by mesh. It also switches
 * the game and skin shadows on or off by the current camera type.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShadowManager : MonoBehaviour
{
    private static ShadowManager _instance = null;

    public ProjectorShadow gameShadow;

    public ProjectorShadow skinShadow;

    private List<ShadowUnit> _units = new List<ShadowUnit>();

    private Dictionary<Mesh, List<MeshUnitData>> _meshGroup = new Dictionary<Mesh, List<MeshUnitData>>();

    public static ShadowManager Instance
    {
        get { return _instance; }
    }

    public List<ShadowUnit> Units
    {
        get { return _units; }
    }

    public Dictionary<Mesh, List<MeshUnitData>> MeshGroup
    {
        get { return _meshGroup; }
    }

    private void Awake()
    {
        // A second instance logs a warning and destroys only this component. The first instance
        // stays as Instance.
        if (_instance != null)
        {
            Debug.LogWarning("Double Instance!");
            Destroy(this);
            return;
        }

        _instance = this;
    }

    public void AddUnit(ShadowUnit unit)
    {
        _units.Add(unit);

        // Entries are null for meshes outside render queue 2000 and are skipped. RemoveUnit uses
        // the same check, so both sides stay in step.
        for (int i = 0; i < unit.meshUnitDatas.Length; i++)
        {
            MeshUnitData meshUnitData = unit.meshUnitDatas[i];

            if (meshUnitData == null || meshUnitData.cachedRenderer == null)
            {
                continue;
            }

            if (!_meshGroup.ContainsKey(meshUnitData.cachedMesh))
            {
                List<MeshUnitData> list = new List<MeshUnitData>();

                _meshGroup.Add(meshUnitData.cachedMesh, list);
            }

            List<MeshUnitData> listValue = _meshGroup[meshUnitData.cachedMesh];

            listValue.Add(meshUnitData);
        }
    }

    public void RemoveUnit(ShadowUnit unit)
    {
        _units.Remove(unit);

        for (int i = 0; i < unit.meshUnitDatas.Length; i++)
        {
            MeshUnitData meshUnitData = unit.meshUnitDatas[i];

            if (meshUnitData == null || meshUnitData.cachedRenderer == null)
            {
                continue;
            }

            // Keys are never removed, so a mesh whose units are all gone keeps an empty list, and
            // Cull still allocates a list for it.
            if (_meshGroup.ContainsKey(meshUnitData.cachedMesh))
            {
                List<MeshUnitData> list = _meshGroup[meshUnitData.cachedMesh];

                list.Remove(meshUnitData);
            }
        }
    }

    /// <summary>
    /// Each shadow is shown only for its own camera type. ActiveShadow ignores the call until that
    /// shadow has finished its setup.
    /// </summary>
    public void SwitchShadow()
    {
        if (gameShadow != null)
        {
            gameShadow.ActiveShadow(GameManager.GetInstance().CurrentCameraType == CameraType.NORMAL);
        }

        if (skinShadow != null)
        {
            skinShadow.ActiveShadow(GameManager.GetInstance().CurrentCameraType == CameraType.SKIN);
        }
    }

}
