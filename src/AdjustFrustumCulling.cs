/*
 * Each frame before culling, replaces the attached camera's culling matrix with an orthographic
 * box built from the six public bounds in camera space; disabling restores default culling.
 */
using UnityEngine;

public class AdjustFrustumCulling : MonoBehaviour 
{
    Camera cam;
    public float left;
    public float right;

    public float bottom;
    public float top;

    public float zNear;
    public float zFar;

	// Use this for initialization
    void Start()
    {
        cam = GetComponent<Camera>();
    }

    void OnPreCull()
    {
        cam.cullingMatrix = Matrix4x4.Ortho(left, right, bottom, top, zNear, zFar) * cam.worldToCameraMatrix;
    }

    void OnDisable()
    {
        cam.ResetCullingMatrix();
    }
}
