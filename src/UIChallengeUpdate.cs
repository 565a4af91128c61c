/*
 * Overlay that plays the challenge-reward sequence and then returns control to the game through
 * GuideAnimation. At Start it parks the panels off screen and then either claims the current
 * challenge's reward or, if that challenge is not finished, closes at once. A CHALLENGE_REWARD
 * message fills the two info panels with the finished and next challenges, advances the challenge
 * manager and starts a coroutine. The coroutine slides the panels in, fills the bar and animates
 * coins, then waits for a click or for waitHideTime before sliding out and closing.
 */
using System.Collections;
using DG.Tweening;
using Scripts.Core.Message;
using UnityEngine;
using UnityEngine.UI;

public class UIChallengeUpdate : MonoBehaviour
{
    /// <summary>
    /// 可见区域 Rt
    /// </summary>
    public RectTransform totalRectTransform;
    /// <summary>
    /// 背景板 Rt
    /// </summary>
    public RectTransform panelRectTransform;
    /// <summary>
    /// 背景板内容 Rt
    /// </summary>
    public RectTransform contentRectTransform;
    /// <summary>
    /// 背景板(显示可消失按钮)
    /// </summary>
    public Button backgroundButton;
    /// <summary>
    /// 上一个challenge
    /// </summary>
    public UIChallengeInfoPanel lastChallengeInfoPanel;
    /// <summary>
    /// 下一个challenge
    /// </summary>
    public UIChallengeInfoPanel nextChallengeInfoPanel;
    /// <summary>
    /// Coin Panel Rt
    /// </summary>
    public RectTransform coinPanelRectTransform;
    /// <summary>
    /// Coin Text
    /// </summary>
    public Text coinText;
    /// <summary>
    /// Coin动画
    /// </summary>
    public UIAnimatedCoins animatedCoins;
    /// <summary>
    /// 统一动画
    /// </summary>
    private Tween tween;

    /// <summary>
    /// 是否结束显示,之前为停止自动隐藏了
    /// </summary>
    private bool stopShow;
    /// <summary>
    /// Coin Panel Y的原始值
    /// </summary>
    private float _originalCoinPanelPositionY;
    /// <summary>
    /// The coin total is captured before any reward is claimed, so the label shows the old amount
    /// until the coin animation starts.
    /// </summary>
    private int _originalCoin;

    /// <summary>
    /// 等待自动隐藏时间
    /// </summary>
    public float waitHideTime = 10f;

    void Start()
    {
        // 设置隐藏事件
        EventTriggerListener.Get(backgroundButton.gameObject).onClick += OnBackgroundButtonClicked;
        // 增加监听领取奖励事件（可能GameManager会自动管理领取）
        MessageHandler.Instance.addListener(Messages.CHALLENGE_REWARD, OnChallengeReward);
        // 记录Coin原始Y
        _originalCoinPanelPositionY = coinPanelRectTransform.anchoredPosition.y;
        // 设置UI初始状态
        panelRectTransform.anchoredPosition = new Vector2(panelRectTransform.anchoredPosition.x, (totalRectTransform.rect.height + panelRectTransform.rect.height) * 0.5f);
        // The panel line above parks the panel at half the sum of both heights, so (1920 + 400) *
        // 0.5 = 1160, the same Y the closing tween returns to. The content starts at its origin
        // and is later slid sideways by the panel width.
        contentRectTransform.anchoredPosition = Vector2.zero;
        // The coin panel waits one of its own heights below its anchor and is later raised back to
        // the Y recorded above.
        coinPanelRectTransform.anchoredPosition = new Vector2(coinPanelRectTransform.anchoredPosition.x, -coinPanelRectTransform.rect.height);
        // 设置可隐藏动画状态
        stopShow = false;
        // 隐藏关闭按钮
        backgroundButton.gameObject.SetActive(false);
        // 设置COIN初始状态
        _originalCoin = GameManager.GetInstance().TotalCoin;
        // 检查当前challenge是否已完成，已完成就直接领取，否则直接开始游戏
        if (GameManager.GetInstance().challengeManager.IsCurrentChallengeCompleted())
        {
            // The CHALLENGE_REWARD listener is added earlier in Start, so it is already registered
            // if claiming the reward raises that message.
            GameManager.GetInstance().challengeManager.PickUpReward();
        }
        else 
        {
            // With nothing to claim, no animation plays and the overlay destroys itself straight
            // away.
            RestartGame();
        }
    }

    /// <summary>
    /// args[1] must hold the reward as an int, or the cast throws.
    /// </summary>
    private void OnChallengeReward(object[] args)
    {
        // ADD COIN
        int reward = (int)args[1];

        // 显示动作
        // 获取数据
        int newProgress = GameManager.GetInstance().lastChallengeProgress;
        // Must be read before SwitchNextChallenge, because afterwards GetCurrentChallenge returns
        // the next challenge.
        ChallengeBase current = GameManager.GetInstance().challengeManager.GetCurrentChallenge();
        // 设置数据并展示
        GameManager.GetInstance().challengeManager.SwitchNextChallenge();
        ChallengeBase next = GameManager.GetInstance().challengeManager.GetCurrentChallenge();
        // 将当前进度记录下来
        GameManager.GetInstance().lastChallengeProgress = next.progress;

        // The finished challenge shows the progress saved from the previous round, and the
        // coroutine later drives its bar to full.
        lastChallengeInfoPanel.SetContent(current, newProgress, false);
        nextChallengeInfoPanel.SetContent(next, true);
        coinText.text = _originalCoin.ToString();

        //播放动画
        StartCoroutine(ShowChallengeAnimation(reward));
    }

    private IEnumerator ShowChallengeAnimation(float reward)
    {
        // 顶上来背景板
        tween = panelRectTransform.DOAnchorPosY(0.0f, 0.5f).SetEase(Ease.OutBack, 0.5f);
        // 顶上来坑币板
        coinPanelRectTransform.DOAnchorPosY(_originalCoinPanelPositionY, 0.5f).SetEase(Ease.OutBack, 0.5f);
        // 面板动画完成回调
        yield return tween.WaitForCompletion();
        yield return new WaitForSeconds(0.1f);

        // 开始动作： 进度百分百，金币增加
        tween = lastChallengeInfoPanel.progressBar.SetProgressWithAnimation(1.0f, 0.0f);
        // 进度走完
        yield return tween.WaitForCompletion();
        // 启动金币动作
        animatedCoins.StartAnimation();
        // The label jumps from the old total to GameManager's current total once the coin
        // animation begins.
        coinText.text = GameManager.GetInstance().TotalCoin.ToString();

        yield return new WaitForSeconds(1.5f);

        // 背景板隐藏的动作
        tween = contentRectTransform.DOAnchorPosX(panelRectTransform.rect.width, 0.5f);
        yield return tween.WaitForCompletion();

        // 显示可关闭按钮
        backgroundButton.gameObject.SetActive(true);
        float elapsedTime = 0f;
        // Ends after waitHideTime seconds of accumulated frame time, or as soon as the background
        // button sets stopShow.
        while (elapsedTime < waitHideTime && !stopShow)
        {
            yield return null;
            elapsedTime += Time.deltaTime;
        }

        // 背景板完全消失动画
        tween = panelRectTransform.DOAnchorPosY((totalRectTransform.rect.height + panelRectTransform.rect.height) * 0.5f, 0.5f).SetEase(Ease.InBack, 0.5f);
        yield return tween.WaitForCompletion();
        RestartGame();
    }

    private void OnBackgroundButtonClicked(GameObject obj)
    {
        stopShow = true;
    }

    private void RestartGame()
    {
        GuideAnimation.GetInstance().StartUIFalse();
        // Destroying triggers OnDestroy, which kills the last stored tween and removes the message
        // listener.
        Destroy(this.gameObject);
    }

    public void OnDestroy()
    {
        if (tween != null)
        {
            // The field holds only the most recent tween, so this stops whichever step was running
            // when the overlay is destroyed.
            tween.Kill();
        }
        MessageHandler.Instance.removeListener(Messages.CHALLENGE_REWARD, OnChallengeReward);
    }
}
