/*
 * Keeps one of two arrow images beside a guide target, placing it above or below the target
 * depending on where the target lands in this element's local space. SetTarget stores the target,
 * offset and radius and picks the camera that renders the target. LateUpdate then recomputes the
 * placement every frame while a target is set. Cancel only stops those updates and leaves the
 * arrows' active state as it was last set.
 */
using DG.Tweening;
using UnityEngine;

public class BeginnerGuideArrow : MonoBehaviour {
    public RectTransform arrowUp;
    public RectTransform arrowDown;
    public float space;

    private Transform _target;
    private float _radius;
    private Camera _targetCamera;
    private Camera _uiCamera;
    private Vector3 _offset;
    private RectTransform _rectTransform;

    /// <summary>
    /// Picks the camera that turns screen points into canvas space from the root canvas's render
    /// mode: null for overlay, the canvas camera for screen-space-camera, and Camera.main for world
    /// space.
    /// </summary>
    void Awake()
    {
        _rectTransform = GetComponent<RectTransform>();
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
                default:
                    break;
            }
        }
        else
            _uiCamera = null;
    }

    /// <summary>
    /// Runs after other updates so that this frame's target movement is already applied.
    /// </summary>
    void LateUpdate()
    {
        if (_target != null)
            UpdateArrowPosition();
    }

    /// <summary>
    /// 设置导航目标
    /// </summary>
    /// <param name="target">目标对象</param>
    /// <param name="offset">偏移量</param>
    /// <param name="radius">导航覆盖范围</param>
    public void SetTarget(Transform target, Vector3 offset, float radius)
    {
        _target = target;
        // A target on the layer named "UI" is projected with the canvas camera found in Awake, and
        // any other target with Camera.main.
        _targetCamera = target.gameObject.layer == LayerMask.NameToLayer("UI") ? _uiCamera : Camera.main;
        _offset = offset;
        _radius = radius;
    }

    /// <summary>
    /// 取消教程指引
    /// </summary>
    public void Cancel()
    {
        _target = null;
    }

    void UpdateArrowPosition()
    {
        Vector3 pos = _target.position + _offset;
        //适配弯道
        if(_targetCamera == GameManager.GetInstance().curveRoadManager.targetCamera)
        {
            pos = GameManager.GetInstance().curveRoadManager.AdjustCurveWorldPosition(pos);
        }
        Vector2 p1 = RectTransformUtility.WorldToScreenPoint(_targetCamera, pos);
        // Projects a second point one radius away along the camera's up direction, or along world
        // up when there is no camera, so the radius becomes an on-screen distance.
        Vector2 p2 = RectTransformUtility.WorldToScreenPoint(_targetCamera, pos + (_targetCamera != null ? _targetCamera.transform.TransformDirection(Vector3.up) * _radius : Vector3.up * _radius));
        Vector2 localCenter = Vector2.zero;
        Vector2 localEdge = Vector2.zero;
        // Passing _uiCamera lets the screen points map correctly into this RectTransform for each
        // canvas mode.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_rectTransform, p1, _uiCamera, out localCenter);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_rectTransform, p2, _uiCamera, out localEdge);
        // For example, a radius that projects to 40 local units plus a space of 10 gives a length
        // of 50.
        float length = (localEdge - localCenter).magnitude + space;
        // A target above the local origin shows arrowUp offset downward by length, so a center at
        // y=120 puts the arrow at y=70. Otherwise arrowDown is shown, offset upward.
        if (localCenter.y > 0)
        {
            arrowUp.gameObject.SetActive(true);
            arrowDown.gameObject.SetActive(false);
            localCenter.y -= length;
            arrowUp.anchoredPosition = localCenter;
        }
        else
        {
            arrowUp.gameObject.SetActive(false);
            arrowDown.gameObject.SetActive(true);
            localCenter.y += length;
            arrowDown.anchoredPosition = localCenter;
        }
    }
}
