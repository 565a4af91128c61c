/*
 * Render pipeline asset whose created pipeline is a new ShadowPipeInstance.
 */
using UnityEngine;
using UnityEngine.Experimental.Rendering;

[ExecuteInEditMode]
public class ShadowAssetPipe : RenderPipelineAsset
{
    protected override IRenderPipeline InternalCreatePipeline()
    {
        return new ShadowPipeInstance();
    }
}
