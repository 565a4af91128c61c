/*
 * Drives a horizontal progress bar. SetProgress clamps the value to 0..1, places the handle at
 * that fraction of the slide area, and sizes the fill to match. SetProgressWithAnimation tweens
 * through SetProgress and kills any playing tween first.
 */
using DG.Tweening;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    public RectTransform handle;
    public RectTransform handleSlideArea;
    public RectTransform fill;
    public RectTransform fillArea;

    public float progress = 0;

    private Tween _tween;
    public float animationSpeed = 2f;

    /// <summary>
    /// 根据传入的参数播放动画，以固定速度移动到目标，时长随进度差自动调整
    /// 调用后会自动杀死之前的动画
    /// </summary>
    /// <param name="paramProgress">进度，最大为1，最小为0</param>
    /// <returns>动画效果</returns>
    public Tween SetProgressWithAnimation(float paramProgress,float delayToTarget, TweenCallback onComplete = null)
    {
        if (_tween != null && _tween.IsPlaying())
        {
            _tween.Kill();
        }

        float progress = Mathf.Clamp01(paramProgress);
        // The getter reads the bar's current value, and the local progress is the clamped target.
        // Duration is the distance divided by animationSpeed, e.g. 0.2 to 0.8 at speed 2 takes 0.3
        // s after the delay.
        _tween = DOTween.To(() => { return this.progress; }, (p) => { SetProgress(p); }, progress, Mathf.Abs(progress - this.progress) / animationSpeed).SetDelay(delayToTarget).OnComplete(onComplete);

        return _tween;
    }

    /// <summary>
    /// 根据传入的参数，立刻将进度条设置为该值
    /// </summary>
    /// <param name="paramProgress">进度，最大为1，最小为0</param>
    public void SetProgressDirectly(float paramProgress)
    {
        if (_tween != null && _tween.IsPlaying())
        {
            _tween.Kill();
        }
        SetProgress(paramProgress);
    }


    private void SetProgress(float paramProgress)
    {
        this.progress = Mathf.Clamp01(paramProgress);
        // For example, a 300-wide slide area at progress 0.5 puts the handle at x 150.
        handle.anchoredPosition = new Vector2(handleSlideArea.rect.width * progress, handle.anchoredPosition.y);
        fill.sizeDelta = new Vector2(fillArea.rect.width * progress, fill.sizeDelta.y);
    }
}
