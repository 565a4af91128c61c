/*
 * Shows one challenge's header, description and progress bar, with a pulsing header when the
 * challenge is new. The two shorter SetContent overloads pass the same value as both start and
 * target progress, with no delay. Every overload hides the panel instead when the challenge is
 * null.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIChallengeInfoPanel : MonoBehaviour
{
    public Text headerText;
    public UIProgressBar progressBar;
    public Text detailText;

    /// <summary>
    /// Kept so the endless yoyo pulse from a previous call can be stopped before the header is
    /// reused.
    /// </summary>
    private Tween newChallengeTween;

    public void SetContent(ChallengeBase challenge, bool isNew)
    {
        if (challenge == null)
        {
            ClearContent();
            return;
        }
        SetContent(challenge, challenge.progress, challenge.progress, isNew, 0.0f);
    }

    public void SetContent(ChallengeBase challenge, int progress, bool isNew)
    {
        if (challenge == null)
        {
            ClearContent();
            return;
        }
        SetContent(challenge, progress, progress, isNew, 0.0f);
    }

    public void SetContent(ChallengeBase challenge, int? lastProgress, int targetProgress, bool isNew, float delayToTarget)
    {
        if (challenge == null)
        {
            ClearContent();
            return;
        }

        // 激活自己
        gameObject.SetActive(true);

        // 清理新挑战动画
        if (newChallengeTween != null && newChallengeTween.IsPlaying())
        {
            newChallengeTween.Kill();
        }
        // Resets any scale the pulse left mid-way, so a non-new header is shown at full size.
        headerText.transform.localScale = Vector3.one;

        // 展示挑战
        if (isNew)
        {
            headerText.text = string.Format(LocalizationManager.Instance.LocalizationString("新挑战 {0}"), challenge.orderId);
            // Pulses the header between scale 1 and 0.9, one second in each direction, until
            // killed.
            newChallengeTween = headerText.transform.DOScale(new Vector3(0.9f, 0.9f, 0.9f), 1.0f).SetLoops(-1, LoopType.Yoyo);
        }
        else
        {
            headerText.text = string.Format(LocalizationManager.Instance.LocalizationString("挑战 {0}"), challenge.orderId);
        }
        if (lastProgress.HasValue)
        {
            // When a value is given, the bar first jumps to the old ratio so the animation runs
            // from there; lastProgress 3 with target 10 starts at 0.3. Without a value, the bar
            // animates from its current fill.
            progressBar.SetProgressDirectly(((float)lastProgress.Value) / challenge.target);
        }
        progressBar.SetProgressWithAnimation(((float)targetProgress) / challenge.target, delayToTarget);
        detailText.text = challenge.description;
    }

    public void ClearContent()
    {
        gameObject.SetActive(false);
    }
}
