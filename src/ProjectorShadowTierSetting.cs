/*
 * Serializable settings for one quality tier: an on/off switch, texture size, projected area,
 * offset and layer masks.
 */
using UnityEngine;

[System.Serializable]
public class ProjectorShadowTierSetting
{
    public bool enableProjectorShadow;

    public int renderTextureWidth;

    public int renderTextureHeight;

    public float projectorSize;

    public Vector3 offset;

    public LayerMask layerCaster;

    public LayerMask layerIgnore;
}
