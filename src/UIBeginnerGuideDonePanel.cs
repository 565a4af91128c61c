/*
 * Shows the guide-complete panel with its effects and a pulsing start button while enabled. Both
 * buttons abort the guide, destroy the guide UI and reset the guide data; close also stops the
 * guide animation, while start resets the game and begins a normal one.
 */
using Bear.Logger;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 新手引导完成提示的UI脚本
/// </summary>
public class UIBeginnerGuideDonePanel : MonoBehaviour
{
    #region 组件成员
    public UIBeginnerGuide uiBeginnerGuide;
    public Button closeButton;
    public Button startGameButton;
    public GameObject effects;
    #endregion

    private void Awake()
    {
        // The buttons are optional, but effects must be assigned since OnEnable and OnDisable use
        // it without a check.
        if (closeButton != null)
        {
            closeButton.onClick.AddListener(OnCloseButtonClicked);
        }
        if (startGameButton != null)
        {
            startGameButton.onClick.AddListener(OnStartGameButtonClicked);
        }
    }

    private void OnEnable()
    {
        effects.SetActive(true);
        if (startGameButton != null)
        {
            // Killing earlier tweens and restoring scale 1 on each enable keeps a re-shown panel
            // from stacking endless yoyo tweens or starting from a shrunken scale; the button then
            // pulses between 1 and 0.9 every 0.5 seconds.
            startGameButton.transform.DOKill();
            startGameButton.transform.localScale = Vector3.one;
            startGameButton.transform.DOScale(new Vector3(0.9f, 0.9f, 0.9f), 0.5f).SetLoops(-1, LoopType.Yoyo);
        }
    }

    private void OnDisable()
    {
        effects.SetActive(false);
    }

    /// <summary>
    /// 关闭按钮点击
    /// </summary>
    private void OnCloseButtonClicked()
    {
        // 新手引导跳过
        GameManager.GetInstance().beginnerGuideManager.AbortGuide();

        // 销毁本身
        Destroy(uiBeginnerGuide.gameObject);

        // 删除新手引导数据
        BeginnerGuideUtility.ResetBeginnerGuide();

        // 销毁GuideAnimation
        GuideAnimation.GetInstance().StartUIFalse();
    }

    /// <summary>
    /// 开始游戏按钮点击
    /// </summary>
    private void OnStartGameButtonClicked()
    {
        // 新手引导跳过
        GameManager.GetInstance().beginnerGuideManager.AbortGuide();

        // 销毁本身
        Destroy(uiBeginnerGuide.gameObject);
        // 删除新手引导数据
        BeginnerGuideUtility.ResetBeginnerGuide();

        // 开始游戏
        GameManager.GetInstance().ResetGame();
        GameManager.GetInstance().StartNormalGame();
    }
}
