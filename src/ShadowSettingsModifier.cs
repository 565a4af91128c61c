/*
 * Editor context-menu tool that sets the receive and cast shadow flags on child renderers. It
 * matches them to the projector's ignore layers and the active tier's caster layers. Only
 * renderers whose shared material uses render queue 2000 can take part; all others have both flags
 * turned off.
 */
using UnityEngine;
using UnityEngine.Rendering;
using ProfilerDataExporter;

public class ShadowSettingsModifier : MonoBehaviour
{
    public Projector projector;

    public ProjectorShadow projectorShadow;

    [ContextMenu("Modify Shadow Settings")]
    private void ModifyShadowSettings()
    {
        int ignoreLayerValue = projector.ignoreLayers;

        // ActiveTier is null until ProjectorShadow has finished its performance test, so the
        // shadow must be initialised first.
        LayerMask casterMask = projectorShadow.ActiveTier.layerCaster;

        Renderer[] renderers = GetComponentsInChildren<Renderer>();

        foreach (var renderer in renderers)
        {
            if (renderer.sharedMaterial.renderQueue == 2000)
            {
                int layer = renderer.gameObject.layer;

                // Example: layer 8 gives 256. The renderer receives shadows unless bit 256 is set
                // in ignoreLayers, and casts when that bit is set in the caster mask.
                int targetValue = 1 << layer;

                renderer.receiveShadows = (targetValue & ignoreLayerValue) == 0;

                renderer.shadowCastingMode = (targetValue & casterMask.value) != 0 ? 
                    ShadowCastingMode.On : ShadowCastingMode.Off;
            }
            else
            {
                renderer.receiveShadows = false;
                renderer.shadowCastingMode = ShadowCastingMode.Off;
            }
        }   
    }
}
