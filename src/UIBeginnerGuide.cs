/*
 * Drives the beginner-guide overlay from CONTROL_BEGINNER_GUIDE_UI messages: each message names a
 * BeginnerGuideUIMode and a show flag, and the handler toggles the matching panel, reading any
 * extra arguments that mode needs. The pause button opens the skip panel, and the continue button
 * broadcasts CONTINUE_BEGINNER_GUIDE for the guide logic to advance. Listeners added in Awake are
 * removed in OnDestroy, including when the DestroySelf mode destroys this object.
 */
using Scripts.Core.Message;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 新手引导UI管理类，控制各UI大类的显示切换
/// </summary>
public class UIBeginnerGuide : MonoBehaviour
{
    #region 组件成员
    public Button pauseButton;                      // 主界面暂停按钮
    public HighLightCircleMask highLightCircleMask; // 高光遮罩
    public BeginnerGuideArrow guideArrow;           // 引导箭头
    public GameObject tipPanel;                     // 提示窗口
    public Text tipContent;                         // 提示内容
    public GameObject clickContinuePanel;           // 点击继续面板
    public Text clickContinueBottomTip;             // 点击继续提示
    public Text clickContinueMiddleTip;             // 点击继续提示2
    public Button clickContinueButton;              // 点击继续按钮
    public GameObject handPanel;                    // 手势引导面板
    public RectTransform handRectTransform;         // 手势的位置RectTransform
    public float handMoveDistance;                  // 手势的移动距离
    public float handMoveDuration;                  // 手势的移动时间
    public UIBeginnerGuideDonePanel guideDonePanel; // 新手引导完成时弹出的UI
    public UIBeginnerGuideSkipPanel guideSkipPanel; // 新手引导跳过时弹出的UI
    #endregion
    private void Awake()
    {
        pauseButton.onClick.AddListener(OnPauseButtonClicked);
        clickContinueButton.onClick.AddListener(OnClickContinueButtonClicked);
        MessageHandler.Instance.addListener(Messages.CONTROL_BEGINNER_GUIDE_UI, OnControlBeginnerGuideUI);
    }

    private void OnDestroy()
    {
        pauseButton.onClick.RemoveListener(OnPauseButtonClicked);
        clickContinueButton.onClick.RemoveListener(OnClickContinueButtonClicked);
        MessageHandler.Instance.removeListener(Messages.CONTROL_BEGINNER_GUIDE_UI, OnControlBeginnerGuideUI);
    }

    private void OnPauseButtonClicked()
    {
        guideSkipPanel.gameObject.SetActive(true);
    }

    private void OnClickContinueButtonClicked()
    {
        MessageHandler.Instance.notify(Messages.CONTINUE_BEGINNER_GUIDE);
    }

    /// <summary>
    /// args[0] must unbox to BeginnerGuideUIMode and args[1] to bool; later arguments are read only
    /// when show is true, and a missing one or a value boxed as another type, such as an int where
    /// a float is expected, throws.
    /// </summary>
    private void OnControlBeginnerGuideUI(params object[] args)
    {
        BeginnerGuideUIMode mode = (BeginnerGuideUIMode)args[0];
        bool show = (bool)args[1];
        switch (mode)
        {
            case BeginnerGuideUIMode.Tip:
                tipPanel.SetActive(show);
                if (show)
                {
                    string tipMsg = (string)args[2];
                    // The font size argument is optional: {Tip, true, text} uses 58, while {Tip,
                    // true, text, 40} uses 40.
                    int fontSize = 58;
                    if (args.Length > 3)
                    {
                        fontSize = (int)args[3];
                    }
                    tipContent.text = tipMsg;
                    tipContent.fontSize = fontSize;
                }
                break;
            case BeginnerGuideUIMode.ClickContinue:
                clickContinuePanel.SetActive(show);
                if (show)
                {
                    // args[2] picks which tip text appears; None hides both, and any other value
                    // leaves them as they were.
                    ClickContinueTipPosition position = (ClickContinueTipPosition)args[2];
                    switch (position)
                    {
                        case ClickContinueTipPosition.None:
                            clickContinueBottomTip.gameObject.SetActive(false);
                            clickContinueMiddleTip.gameObject.SetActive(false);
                            break;
                        case ClickContinueTipPosition.Bottom:
                            clickContinueBottomTip.gameObject.SetActive(true);
                            clickContinueMiddleTip.gameObject.SetActive(false);
                            break;
                        case ClickContinueTipPosition.Middel:
                            clickContinueBottomTip.gameObject.SetActive(false);
                            clickContinueMiddleTip.gameObject.SetActive(true);
                            break;
                        default:
                            break;
                    }
                }
                break;
            case BeginnerGuideUIMode.HighLight:
                highLightCircleMask.gameObject.SetActive(show);
                if (show)
                {
                    // HighLight expects args[2..4] as Transform, Vector3 offset and float radius;
                    // hiding calls Cancel on the mask after deactivating it.
                    Transform target = (Transform)args[2];
                    Vector3 offset = (Vector3)args[3];
                    float radius = (float)args[4];
                    highLightCircleMask.SetTarget(target, offset, radius);
                }
                else
                {
                    highLightCircleMask.Cancel();
                }
                break;
            case BeginnerGuideUIMode.Arrow:
                guideArrow.gameObject.SetActive(show);
                if (show)
                {
                    // args[2..4] are Transform, Vector3 and float radius.
                    Transform target = (Transform)args[2];
                    Vector3 offset = (Vector3)args[3];
                    float radius = (float)args[4];
                    guideArrow.SetTarget(target, offset, radius);
                }
                else
                {
                    // Cancel runs after the arrow is deactivated, as with the highlight mask.
                    guideArrow.Cancel();
                }
                break;
            case BeginnerGuideUIMode.Hand:
                // The activeSelf check keeps a repeated show message from restarting the animation
                // already running. The hand first moves from x = 0 to handMoveDistance, then loops
                // between minus and plus that distance at twice the duration per leg; with 100 and
                // 0.5 that is 0 to 100 in 0.5 s, then 100 to -100 and back in 1 s each, with y
                // held.
                if (show && !handPanel.activeSelf)
                {
                    handRectTransform.DOKill();
                    handRectTransform.anchoredPosition = new Vector2(0, handRectTransform.anchoredPosition.y);
                    handRectTransform.DOAnchorPos(new Vector2(handMoveDistance, handRectTransform.anchoredPosition.y), handMoveDuration).OnComplete(() =>
                    {
                        Sequence sequence = DOTween.Sequence();
                        sequence.Append(handRectTransform.DOAnchorPos(new Vector2(-handMoveDistance, handRectTransform.anchoredPosition.y), handMoveDuration * 2));
                        sequence.Append(handRectTransform.DOAnchorPos(new Vector2(handMoveDistance, handRectTransform.anchoredPosition.y), handMoveDuration * 2));
                        // SetTarget ties the endless sequence to handRectTransform, so the DOKill
                        // calls on that transform also stop it.
                        sequence.SetLoops(-1).SetTarget(handRectTransform);
                    });
                }
                handPanel.SetActive(show);
                if (!show)
                {
                    // Hiding must kill the tweens, since the loop otherwise never ends.
                    handRectTransform.DOKill();
                }
                break;
            case BeginnerGuideUIMode.GuideDone:
                guideDonePanel.gameObject.SetActive(show);
                break;
            case BeginnerGuideUIMode.GuideSkip:
                guideSkipPanel.gameObject.SetActive(show);
                break;
            // Destroying the object triggers OnDestroy, which unregisters the message listener.
            case BeginnerGuideUIMode.DestroySelf:
                Destroy(gameObject);
                break;
            default:
                break;
        }
    }
}
