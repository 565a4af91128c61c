/*
 * Scriptable render pipeline that runs the base render and then redraws only the game shadow's
 * camera. It culls with the active tier's caster layers, clears the target to black, and draws the
 * visible opaque renderers with the shadow replacement material.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Experimental.Rendering;

public class ShadowPipeInstance : RenderPipeline
{
    public override void Render(ScriptableRenderContext renderContext, Camera[] cameras)
    {
        base.Render(renderContext, cameras);

        // Nothing extra is drawn until ShadowManager exists and has a game shadow.
        if (ShadowManager.Instance == null || ShadowManager.Instance.gameShadow == null)
        {
            return;
        }

        foreach (Camera camera in cameras)
        {
            if (camera != ShadowManager.Instance.gameShadow.ShadowCamera)
            {
                continue;
            }

            ScriptableCullingParameters cullingParameters;

            if (!CullResults.GetCullingParameters(camera, out cullingParameters))
            {
                continue;
            }

            // Replaces the camera's own culling mask, which ProjectorShadow sets to 0 in SRP mode.
            cullingParameters.cullingMask = ShadowManager.Instance.gameShadow.ActiveTier.layerCaster;

            var cullResults = CullResults.Cull(ref cullingParameters, renderContext);
            
            renderContext.SetupCameraProperties(camera);

            _commandbuffer.Clear();
            _commandbuffer.ClearRenderTarget(true, true, Color.black);
            // Executed at once, so the clear is queued before the renderers are drawn.
            renderContext.ExecuteCommandBuffer(_commandbuffer);

            var drawSettings = new DrawRendererSettings(camera, new ShaderPassName(string.Empty));

            drawSettings.sorting.flags = SortFlags.CommonOpaque;
            drawSettings.flags = DrawRendererFlags.EnableInstancing | DrawRendererFlags.EnableDynamicBatching;
            drawSettings.rendererConfiguration = RendererConfiguration.None;
            // Pass 0 of the override material is used for every visible renderer.
            drawSettings.SetOverrideMaterial(ShadowManager.Instance.gameShadow.ReplaceMaterial, 0);

            var filterSettings = new FilterRenderersSettings(true) { renderQueueRange = RenderQueueRange.opaque };
            
            renderContext.DrawRenderers(cullResults.visibleRenderers, ref drawSettings, filterSettings);

            // Submitted once for each matching shadow camera.
            renderContext.Submit();
        }
    }

    /// <summary>
    /// One buffer reused across frames and cleared before each use.
    /// </summary>
    CommandBuffer _commandbuffer = new CommandBuffer();
}
