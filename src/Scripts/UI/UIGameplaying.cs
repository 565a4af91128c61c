/*
 * The in-game HUD: score text with a pop effect, a magnet item icon with a countdown ring, and a
 * challenge-complete banner. Start subscribes four messages that OnDestroy unsubscribes, shows the
 * light or dark score panel for the scene mode, and makes the canvas fully opaque after two
 * seconds. Score handling writes indexes 0 and 1 of both score arrays, so each needs at least two
 * entries. The magnet countdown is driven from Update using _leftTime and _itemDuration.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections;
using Scripts.UI;
using TalnotiaSDK.PayUnify;
using Scripts.Core.Message;
using DG.Tweening;

namespace Scripts.UI
{
    public class UIGameplaying : MonoBehaviour
    {
        public Text[] _txtScore;

        public Text _txtScoreBg;

        public Text[] _txtScoreEffect;

        public Image _item;

        public Image _countDown;
        public RectTransform challengeCompletedTipRectTransform;
        public RectTransform challengeCompletedTipBackgroundRectTransform;
        public RectTransform challengeCompletedTipContentRectTransform;

        float _leftTime = 8f;
        float _itemDuration = 8f;

        bool _itemTriggered;
        Sequence _itemSeq;

        private void Start()
        {
            // The HUD's canvas group is set fully opaque two seconds after Start.
            DelayToInvoke.GetInstance().DelayToCall(() =>
            {
                _canvasGroup.alpha = 1f;
            }, 2f);

            MessageHandler.Instance.addListener(Messages.SCORE_CHANGED, new DelegateDef.Handler(ScoreChanged));
            MessageHandler.Instance.addListener<bool>(Messages.TOGGLE_SCORE, new DelegateDef.Handler(ToggleScore));
            MessageHandler.Instance.addListener<bool>(Messages.MAGNET_TRIGGERED, new DelegateDef.Handler(MagnetTriggered));
            MessageHandler.Instance.addListener<bool>(Messages.CHALLENGE_COMPLETE, new DelegateDef.Handler(OnChallengeComplete));

            // Only one of the two score panels is active, chosen once from the scene mode when the
            // HUD starts.
            if (GameManager.GetInstance().SceneMode == SceneMode.LIGHT)
            {
                _lightScorePanel.SetActive(true);
                _darkScorePanel.SetActive(false);
            }
            else
            {
                _lightScorePanel.SetActive(false);
                _darkScorePanel.SetActive(true);
            }

            challengeCompletedTipRectTransform.gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            MessageHandler.Instance.removeListener(Messages.SCORE_CHANGED, new DelegateDef.Handler(ScoreChanged));
            MessageHandler.Instance.removeListener<bool>(Messages.TOGGLE_SCORE, new DelegateDef.Handler(ToggleScore));
            MessageHandler.Instance.removeListener<bool>(Messages.MAGNET_TRIGGERED, new DelegateDef.Handler(MagnetTriggered));
            MessageHandler.Instance.removeListener<bool>(Messages.CHALLENGE_COMPLETE, new DelegateDef.Handler(OnChallengeComplete));
        }

        /// <summary>
        /// The banner is shown only while a game is running; completions outside play are ignored.
        /// </summary>
        private void OnChallengeComplete(object[] args)
        {
            if (GameManager.isGameStart)
            {
                StartCoroutine(ShowChallengeCompletedTip());
            }
        }

        /// <summary>
        /// Timeline: the background opens vertically over 1 s, and the content starts 0.2 s later
        /// and opens over 1 s. After 2 more seconds the whole tip collapses over 0.5 s (about 2.7 s
        /// in total), the coroutine waits for that tween, and then it hides the tip.
        /// </summary>
        private System.Collections.IEnumerator ShowChallengeCompletedTip()
        {
            challengeCompletedTipRectTransform.gameObject.SetActive(true);
            // The root scale is reset because the previous showing left it collapsed to zero
            // height.
            challengeCompletedTipRectTransform.localScale = Vector3.one;
            challengeCompletedTipBackgroundRectTransform.localScale = new Vector3(1, 0, 1);
            challengeCompletedTipContentRectTransform.localScale = new Vector3(1, 0, 1);

            challengeCompletedTipBackgroundRectTransform.DOScaleY(1f, 1).SetEase(Ease.InOutElastic, 1);
            yield return new WaitForSeconds(.2f);
            challengeCompletedTipContentRectTransform.DOScaleY(1f, 1).SetEase(Ease.InOutElastic, 1);

            yield return new WaitForSeconds(2);
            yield return challengeCompletedTipRectTransform.DOScaleY(0, .5f).SetEase(Ease.InOutElastic, 1).WaitForCompletion();

            challengeCompletedTipRectTransform.gameObject.SetActive(false);
        }

        /// <summary>
        /// Adds an Inspector context-menu entry so the banner can be played by hand in the editor.
        /// </summary>
        [ContextMenu("Play Challenge Complete")]
        void PlayChallengeCompleteInContext()
        {
            StartCoroutine(ShowChallengeCompletedTip());
        }


        /// <summary>
        /// 切换显示或隐藏分数
        /// </summary>
        /// <param name="obj"></param>
        private void ToggleScore(params object[] objs)
        {
            // Expects exactly one bool argument; any other shape is ignored. The same bool shows
            // or hides both score texts, both effect texts and the background text.
            if (objs == null || objs.Length != 1)
                return;

            for (int i = 0; i < 2; i++)
            {
                _txtScore[i].gameObject.SetActive((bool)objs[0]);
                _txtScoreEffect[i].gameObject.SetActive((bool)objs[0]);
            }
            _txtScoreBg.gameObject.SetActive((bool)objs[0]);
        }

        // 触发了item
        private void MagnetTriggered(params object[] objs)
        {
            _item.gameObject.SetActive(true);
            _countDown.gameObject.SetActive(true);

            // icon闪烁效果
            if (_itemSeq != null)
            {
                // Kills any running blink first, so retriggering the magnet does not stack looping
                // tweens on the icon.
                _itemSeq.Kill();
            }
            _itemSeq = DOTween.Sequence();
            _itemSeq.Append(_item.DOFade(0.5f, 0.3f));
            _itemSeq.Append(_item.DOFade(1.0f, 0.3f));
            // -1 loops forever; the blink stops only when Update kills it at timeout or a
            // retrigger replaces it.
            _itemSeq.SetLoops(-1);


            // A retrigger restarts the full 8 s rather than adding to the time left.
            _itemDuration = 8f;
            _leftTime = _itemDuration;
            _itemTriggered = true;
        }

        private void Update()
        {
            // 倒数秒数
            if (_itemTriggered)
            {
                _leftTime -= Time.deltaTime;
                // Equals _leftTime / _itemDuration. For example, 2 s after the trigger the fill is
                // 6/8 = 0.75, and it reaches 0 when time runs out.
                _countDown.fillAmount = 1.0f - (_itemDuration - _leftTime) / (_itemDuration);
                if (_leftTime <= 0)
                {
                    if (_itemSeq != null)
                    {
                        _itemSeq.Kill();
                    }

                    _item.gameObject.SetActive(false);
                    _countDown.gameObject.SetActive(false);

                    _itemTriggered = false;
                }
            }
        }
        /// <summary>
        /// 得分变化刷新界面
        /// </summary>
        /// <param name="objs"></param>
        private void ScoreChanged(params object[] objs)
        {
            for (int i = 0; i < 2; i++)
            {
                _txtScore[i].text = GameManager.score.ToString();
                _txtScoreEffect[i].text = GameManager.score.ToString();

                _txtScoreEffect[i].transform.DOKill();
                // The zero-duration fade sets the effect text opaque at once. The text then pops
                // from 0.8x to 0.9x with an elastic ease while fading out over 0.4 s, leaving the
                // plain score beneath.
                _txtScoreEffect[i].DOFade(1.0f, 0f);
                _txtScoreEffect[i].transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                _txtScoreEffect[i].transform.DOScale(new Vector3(0.9f, 0.9f, 0.9f), .4f)
                .SetEase(Ease.OutElastic);
                _txtScoreEffect[i].DOFade(0.0f, 0.4f);
            }
            _txtScoreBg.text = GameManager.score.ToString();
        }
        public GameObject _lightScorePanel;
        public GameObject _darkScorePanel;
        public CanvasGroup _canvasGroup;
    }
}
