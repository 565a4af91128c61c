/*
 * Pushes curve and fog parameters to a list of materials every frame, and bends single points on
 * the CPU with the same vectors. Update turns the camera around and converts the world-space
 * direction vectors into its local space. It writes the results to each material through cached
 * property ids, then restores the camera. AdjustCurveWorldPosition moves a world point into camera
 * space, adds a quadratic offset along the curve direction and maps it back to world space.
 */
using UnityEngine;

public class CurveRoadManager : MonoBehaviour
{
    public Camera targetCamera;
    public Material[] curveMaterials;
    public Vector3 curveOffset = new Vector3(0, 0, 0);
    public Vector3 curveForward = new Vector3(0, 0, 0);
    public Vector3 curveDirection = new Vector3(0, 0, 0);
    public Color fogColor = Color.white;
    public Vector3 fogOffset = new Vector3(0, 0, 0);
    public Vector3 fogScale = new Vector3(0, 0, 0);

    /// <summary>
    /// Ids are looked up once per component, so Update does no string lookups; note that
    /// curveForward is what feeds _CurveScale.
    /// </summary>
    readonly int CurveZOffsetShaderID = Shader.PropertyToID("_CurveOffset");
    readonly int CurveScaleShaderID = Shader.PropertyToID("_CurveScale");
    readonly int CurveFactorShaderID = Shader.PropertyToID("_CurveDirection");
    readonly int FogColorShaderID = Shader.PropertyToID("_FogColor");
    readonly int FogOffsetShaderID = Shader.PropertyToID("_FogOffset");
    readonly int FogScaleShaderID = Shader.PropertyToID("_FogScale");

    // Update is called once per frame
    void Update()
    {
        // The flip and the restore at the end must stay paired; each inverse direction below is
        // taken in the reversed basis, and losing the second flip would leave the camera facing
        // backwards.
        this.targetCamera.transform.forward = -this.targetCamera.transform.forward;
        Vector3 curveDirection = targetCamera.transform.InverseTransformDirection(this.curveDirection);
        Vector3 curveScale = targetCamera.transform.InverseTransformDirection(this.curveForward);
        Vector3 fogOffset = targetCamera.transform.InverseTransformDirection(this.fogOffset);
        // fogScale is passed through untransformed, as is curveOffset.
        Vector3 fogScale = this.fogScale;

        for (int i = 0; i < this.curveMaterials.Length; i++)
        {
            Material mat = this.curveMaterials[i];
            mat.SetVector(CurveZOffsetShaderID, curveOffset);
            mat.SetVector(CurveScaleShaderID, curveScale);
            mat.SetVector(CurveFactorShaderID, curveDirection);
            mat.SetColor(FogColorShaderID, this.fogColor);
            mat.SetVector(FogOffsetShaderID, fogOffset);
            mat.SetVector(FogScaleShaderID, fogScale);
        }
        this.targetCamera.transform.forward = -this.targetCamera.transform.forward;
    }

    public Vector3 AdjustCurveWorldPosition(Vector3 worldPosition)
    {
        Vector3 curveDirection = targetCamera.transform.InverseTransformDirection(this.curveDirection);
        Vector3 curveScale = targetCamera.transform.InverseTransformDirection(this.curveForward);

        // Unity's camera space looks down negative z, so z is negated to make points in front
        // positive.
        var p = this.targetCamera.worldToCameraMatrix.MultiplyPoint3x4(worldPosition);
        p.z = -p.z;

        // 将曲率往前移（坑底方向，类似近法则）
        Vector3 v = p + this.curveOffset;
        v.Scale(curveScale);
        // Squares each component. Example: v = (0, 2, 3) scaled by (0, 0, 0.1) gives (0, 0, 0.3),
        // squared to (0, 0, 0.09), so the point moves 0.09 along curveDirection.
        v.Scale(v);

        Vector3 deltaCur = curveDirection * (v.x + v.y + v.z);
        p += deltaCur;

        // Sign restored before mapping back, so the matrix gets a proper camera-space point.
        p.z = -p.z;

        return this.targetCamera.cameraToWorldMatrix.MultiplyPoint3x4(p);
    }
}
