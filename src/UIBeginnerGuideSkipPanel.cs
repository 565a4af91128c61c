/*
 * Pauses the game while this panel is visible and resumes it when hidden. Close and continue just
 * hide the panel; skip aborts the guide and calls SetGuideDone, tears down the guide UI and data,
 * stops the guide animation, pauses, and reports a Skip event.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 新手引导跳过时弹出的UI
/// </summary>
public class UIBeginnerGuideSkipPanel : MonoBehaviour
{
    #region 组件成员
    public UIBeginnerGuide uiBeginnerGuide;
    public Button closeButton;
    public Button skipButton;
    public Button continueButton;
    #endregion
    private void Awake()
    {
        closeButton.onClick.AddListener(OnCloseButtonClicked);
        skipButton.onClick.AddListener(OnSkipButtonClicked);
        continueButton.onClick.AddListener(OnContinueButtonClicked);
    }
    private void OnEnable()
    {
        // Every activation pauses, whether it comes from the guide's pause button or a GuideSkip
        // message.
        GameManager.PauseGame();
    }

    private void OnDisable()
    {
        GameManager.ResumeGame(false);
    }

    private void OnCloseButtonClicked()
    {
        ContinueBeginnerGuide();
    }

    private void OnSkipButtonClicked()
    {
        SkipBeginnerGuide();
    }

    private void OnContinueButtonClicked()
    {
        ContinueBeginnerGuide();
    }


    private void SkipBeginnerGuide()
    {
        // 新手引导跳过
        GameManager.GetInstance().beginnerGuideManager.AbortGuide();
        GameManager.GetInstance().beginnerGuideManager.SetGuideDone();

        // 销毁本身
        Destroy(uiBeginnerGuide.gameObject);

        // 删除新手引导数据
        BeginnerGuideUtility.ResetBeginnerGuide();

        // 销毁GuideAnimation
        GuideAnimation.GetInstance().StartUIFalse();

        GameManager.PauseGame();

        // 上报新手引导数据3
        BeginnerGuideUtility.ReportBeginnerGuideEvent(BeginnerGuideEventStep.Skip);
    }

    private void ContinueBeginnerGuide()
    {
        // Deactivating fires OnDisable, which resumes the game, so both close and continue resume
        // play.
        gameObject.SetActive(false);
    }
}
