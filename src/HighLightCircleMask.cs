/*
 * Draws a circular highlight over a UI image that follows a world-space or UI transform every
 * frame. Awake finds the camera that renders the root canvas. SetTarget stores the target, offset
 * and world-space radius, picks the camera that sees the target, and puts the highlight material
 * on the image. LateUpdate then projects the target centre and a point one radius away into the
 * mask's local rect space, and writes centre, radius and smoothing to the material. Cancel stops
 * these updates but leaves the material assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class HighLightCircleMask : MonoBehaviour
{
    public Image targetImage;
    public Material highLightCircleMaterial;
    /// <summary>
    /// Written unchanged to the material's _Smooth property every frame.
    /// </summary>
    public float smooth;
    private Transform _target;
    private float _radius;
    private Camera _targetCamera;
    private Camera _uiCamera;
    private Vector3 _offset;
    private RectTransform _rectTransform;
    private int _uiLayer;


    void Awake()
    {
        _rectTransform = GetComponent<RectTransform>();
        // Only the root transform's Canvas is checked. With no canvas, the UI camera stays null,
        // which is how Unity's rect utilities treat an overlay canvas.
        Canvas canvas = transform.root.GetComponent<Canvas>();
        if (canvas != null)
        {
            switch (canvas.renderMode)
            {
                case RenderMode.ScreenSpaceOverlay:
                    _uiCamera = null;
                    break;
                case RenderMode.ScreenSpaceCamera:
                    _uiCamera = canvas.worldCamera;
                    break;
                case RenderMode.WorldSpace:
                    _uiCamera = Camera.main;
                    break;
            }
        }
        else
        {
            _uiCamera = null;
        }
        // Cached layer index; SetTarget compares the target's layer against it to choose between
        // the UI camera and the main camera.
        _uiLayer = LayerMask.NameToLayer("UI");
    }

    /// <summary>
    /// Runs in LateUpdate so the circle is placed after the target has moved this frame.
    /// </summary>
    void LateUpdate()
    {
        if (_target != null)
        {
            UpdateHighLightCircle();
        }
    }

    public void SetTarget(Transform target, Vector3 offset, float radius)
    {
        _target = target;
        //如果是3d物体则使用主相机否则用ui相机
        _targetCamera = target != null && target.gameObject.layer == _uiLayer ? _uiCamera : Camera.main;
        _offset = offset;
        _radius = radius;
        // A null target also removes the material, so the image then draws without the mask. In
        // that case _targetCamera falls back to Camera.main.
        targetImage.material = _target != null ? highLightCircleMaterial : null;
    }

    public void Cancel()
    {
        _target = null;
    }

    private void UpdateHighLightCircle()
    {
        Vector3 targetPosition = _target.position;
        targetPosition = targetPosition + _offset;

        // A target seen through the curve-road camera is first bent by AdjustCurveWorldPosition,
        // so the circle sits where the target is drawn on screen and not at its raw world
        // position.
        if (_targetCamera == GameManager.GetInstance().curveRoadManager.targetCamera)
        {
            targetPosition = GameManager.GetInstance().curveRoadManager.AdjustCurveWorldPosition(targetPosition);
        }

        Vector2 center = RectTransformUtility.WorldToScreenPoint(_targetCamera, targetPosition);
        // The screen radius comes from projecting a second point one radius along the camera's up
        // direction (world up when there is no camera), so the circle shrinks as the target moves
        // away. For example, if the centre maps to local (0,0) and the edge point to (0,40),
        // _Radius becomes 40.
        Vector2 edgePoint = RectTransformUtility.WorldToScreenPoint(_targetCamera, targetPosition + (_targetCamera != null ? _targetCamera.transform.TransformDirection(Vector3.up) * _radius : Vector3.up * _radius));
        Vector2 onScreenCenter = Vector2.zero;
        // Both screen points are converted with the UI camera, not the target camera, because the
        // shader works in this rect's local coordinates.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_rectTransform, center, _uiCamera, out onScreenCenter);
        Vector2 onScreenEdgePoint = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_rectTransform, edgePoint, _uiCamera, out onScreenEdgePoint);

        highLightCircleMaterial.SetVector("_Center", onScreenCenter);
        highLightCircleMaterial.SetFloat("_Radius", (onScreenEdgePoint - onScreenCenter).magnitude);
        highLightCircleMaterial.SetFloat("_Smooth", smooth);
    }
}
