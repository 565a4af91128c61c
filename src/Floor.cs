/*
 * Picks a floor texture from the scene mode at start and applies it through a per-renderer
 * property block, so the shared material asset is not modified.
 */
using UnityEngine;

public class Floor : MonoBehaviour
{
    public MeshRenderer _floorRender;
    private MaterialPropertyBlock _materialPropertyBlock;
    void Awake()
    {
        _materialPropertyBlock = new MaterialPropertyBlock();
    }

    void Start()
    {
        // DARK takes entry 0 of the floor textures and LIGHT entry 1. Any other mode applies the
        // block with no texture set.
        if (GameManager.GetInstance().SceneMode == SceneMode.DARK)
        {
            _materialPropertyBlock.SetTexture("_MainTex", MaterialManager.GetInstance()._floorTex[0]);
        }
        else if (GameManager.GetInstance().SceneMode == SceneMode.LIGHT)
        {
            _materialPropertyBlock.SetTexture("_MainTex", MaterialManager.GetInstance()._floorTex[1]);
        }
        
        _floorRender.SetPropertyBlock(_materialPropertyBlock);
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
