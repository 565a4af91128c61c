/*
 * One cell of the daily reward grid. SetDailyRewardInfo stores the coin flight start and end
 * transforms and the reward state, and sets the visuals for that state. The button only sends a
 * server request. When the TAKEN_DAILY_REWARD_CELL message arrives, a cell in CAN_TAKE state
 * grants a skin flow or coins, then sends its coins along Bezier curves. Four lists share one
 * index per entry of _animateCoins: run flag, control point, progress and step. Start sizes three
 * of them, TakenDailyReward fills the control points, DelayRunAction raises the flags, and Update
 * moves each coin and resets it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Scripts.Core.Audio;
using Scripts.Core.Resource;
using Scripts.Core.Message;
using Scripts.GameLogic.Managers;
using Scripts.Utils;
using DG.Tweening;

namespace Scripts.UI
{
    public class UIDailyRewardCell : MonoBehaviour
    {
        /// <summary>
        /// 天数文本控件
        /// </summary>
        public Text dayText;
        /// <summary>
        /// 金币奖励节点
        /// </summary>
        public GameObject coinRewardNode;
        /// <summary>
        /// 皮肤奖励节点
        /// </summary>
        public GameObject skinRewardNode;
        /// <summary>
        /// 金币奖励文本
        /// </summary>
        public Text coinRewardText;
        /// <summary>
        /// 可领取背景节点
        /// </summary>
        public GameObject canPickupBackgroundNode;
        /// <summary>
        /// 领取文本
        /// </summary>
        public Text pickUpText;
        /// <summary>
        /// 对勾标志图片控件
        /// </summary>
        public Image checkMarkImage;
        /// <summary>
        /// 获得奖励按钮
        /// </summary>
        public Button getRewardButton;

        /// <summary>
        /// 金币图片
        /// </summary>
        public Image coinImage;
        /// <summary>
        /// 动画金币数组
        /// </summary>
        public Image[] _animateCoins;
        /// <summary>
        /// 是否正在做贝塞尔曲线动画
        /// </summary>
        List<bool> _runBezierCurve = new List<bool>();
        // 存储控制点
        List<Vector3> _controlPoints = new List<Vector3>();
        /// <summary>
        /// 当前贝塞尔曲线的进度
        /// </summary>
        List<float> _currentProgress = new List<float>();
        /// <summary>
        /// 曲线更新速度
        /// </summary>
        List<float> _stepUpdateRate = new List<float>();

        /// <summary>
        /// 当前奖励状态
        /// </summary>
        RewardState _rewardState;
        /// <summary>
        /// 是否是蛇形节点
        /// </summary>
        bool _isSnakeNode;

        // 金币飞行的起点
        Transform _animationRoot;
        // 金币飞行的终点
        Transform _coinAnchor;

        /// <summary>
        /// Runs once. It wires the button and the message listener, and adds one run flag, progress
        /// and step per animated coin so Update can index these lists alongside _animateCoins.
        /// </summary>
        private void Start()
        {
            EventTriggerListener.Get(getRewardButton.gameObject).onClick += BtnGetRewardClicked;
            MessageHandler.Instance.addListener(Messages.TAKEN_DAILY_REWARD_CELL, new DelegateDef.Handler(TakenDailyReward));

            for (int i = 0; i < _animateCoins.Length; i++)
            {
                _runBezierCurve.Add(false);
                _currentProgress.Add(0.0f);
                // The starting step is progress per frame, not per second; it grows in Update up
                // to the same 0.04 ceiling.
                _stepUpdateRate.Add(UnityEngine.Random.Range(0.02f, 0.04f));
            }
        }

        /// <summary>
        /// 点击领取奖励回调
        /// </summary>
        /// <param name="objs"></param>
        private void TakenDailyReward(params object[] objs)
        {
            // Every cell subscribes to the same broadcast, so this state check is what limits the
            // effect to cells that can currently be taken.
            if (_rewardState != RewardState.CAN_TAKE)
                return;
            // 如果是皮肤奖励节点
            if (_isSnakeNode)
            {
                // 关闭其它UI
                GameManager.GetInstance().CurrentCameraType = CameraType.SKIN;
                // Skin branch: switches the camera to skin mode and builds a preview player snake
                // at a fixed position with the initial ball count. It hides and recycles items,
                // turns off swiping, then opens the skin purchase window tagged with the daily
                // reward source.
                SnakeManager.Instance.CreatePlayerSnake(new Vector3(0, -0.2f, -1), GameManager.GetInstance().InitBallsCount, true);
                GameManager.GetInstance().isSkinUIStarted = true;

                MessageHandler.Instance.notify(Messages.HIDE_ITEM, false);
                MessageHandler.Instance.notify(Messages.TOGGLE_SNAKE_SWIPE, false);
                MessageHandler.Instance.notify(Messages.RECYCLE_ITEM);

                WindowManager.Instance.RequestBuySkin(true, GetSkinSource.DailyReward);
            }
            else
            {
                // 增加金币数量
                GameManager.GetInstance().ChangeCoin(int.Parse(coinRewardText.text));
            }

            // A second take on the same cell replaces the control points of the first.
            _controlPoints.Clear();
            // Builds one control point per coin by scattering it in a random direction around the
            // coin icon. Each coin then bends along a different arc on its way to the anchor.
            for (int i = 0; i < _animateCoins.Length; i++)
            {
                // 圆形按照随机方向散开，生成圆上的随机点
                float _angle = UnityEngine.Random.Range(0.0f, 360.0f);
                // Example: angle 90 and radius 500 give x close to 0 and y close to 500, so the
                // control point sits about 500 units above the icon in the parent's space.
                float _radius = UnityEngine.Random.Range(300.0f, 1000.0f);
                // The angle is converted from degrees to radians before Cos and Sin.
                float x = Mathf.Cos((_angle * 3.14f) / 180) * _radius;
                float y = Mathf.Sin((_angle * 3.14f) / 180) * _radius;
                // The offset is applied in the parent's space and converted to world space so it
                // matches the world positions used as curve ends in Update.
                _controlPoints.Add(coinImage.transform.parent.TransformPoint(new Vector3(coinImage.transform.localPosition.x + x, coinImage.transform.localPosition.y + y, 0)));
            }

            // Only coin cells animate. For skin cells the control points are computed but no coin
            // is launched.
            if (!_isSnakeNode)
            {
                RunBezierAnimation();

                // 钩出现的特效
                checkMarkImage.transform.localScale = new Vector3(2, 2, 2);
                // A zero-duration fade sets the alpha to 0 at once, so the check mark fades in
                // from invisible while it shrinks from 2x to 1x over 0.5 s.
                checkMarkImage.DOFade(0f, 0f);
                checkMarkImage.transform.DOScale(Vector3.one, 0.5f);
                checkMarkImage.DOFade(1f, 0.5f);

                // 数字上下的特效
                Sequence seq = DOTween.Sequence();
                // Each loop grows the number to 1.2x and back over 1 s, so three loops pulse for
                // about 3 s.
                seq.Append(coinRewardText.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.5f));
                seq.Append(coinRewardText.transform.DOScale(Vector3.one, 0.5f));
                seq.SetLoops(3);

                Sequence seq1 = DOTween.Sequence();
                seq1.Append(coinRewardText.DOFade(0.5f, 0.5f));
                seq1.Append(coinRewardText.DOFade(1.0f, 0.5f));
                // The fade pulses three times along with the scale.
                seq1.SetLoops(3);
            }
        }

        /// <summary>
        /// Moves every coin whose run flag is set. It passes the coin's progress, the coin icon's
        /// current world position, its control point and the anchor's world position to
        /// CalculateCubicBezierPoint. The icon and anchor are read live each frame, so moving them
        /// bends curves that are already running.
        /// </summary>
        private void Update()
        {
            for (int i = 0; i < _animateCoins.Length; i++)
            {
                if (_runBezierCurve[i])
                {
                    _animateCoins[i].transform.position = Scripts.Utils.Math.CalculateCubicBezierPoint(_currentProgress[i], coinImage.transform.position, _controlPoints[i], _coinAnchor.position);

                    _currentProgress[i] += _stepUpdateRate[i];
                    // The step speeds up by 0.0005 per frame and is capped at 0.04. Example: a
                    // coin starting at 0.02 passes progress 1 on its 36th frame (36×0.02 +
                    // 0.0005×630 ≈ 1.035), and one starting at 0.04 takes 25 frames.
                    _stepUpdateRate[i] += 0.0005f;
                    if (_stepUpdateRate[i] > 0.04f)
                    {
                        _stepUpdateRate[i] = 0.04f;
                    }

                    // At the end, progress resets to 0 and a new random step is drawn, so the next
                    // take starts fresh. The coin is hidden and reparented back under this cell,
                    // out of the flight root.
                    if (_currentProgress[i] >= 1.0f)
                    {
                        _currentProgress[i] = 0.0f;
                        _stepUpdateRate[i] = UnityEngine.Random.Range(0.02f, 0.04f);
                        _runBezierCurve[i] = false;
                        _animateCoins[i].gameObject.SetActive(false);
                        _animateCoins[i].transform.SetParent(transform);

                        // The sound is tied to coin 0, so a burst plays one landing sound rather
                        // than one per coin.
                        if(i == 0)
                        {
                            SoundManager.GetInstance().PlayCoinAudio();
                        }
                    }
                }
            }
        }

        private void OnDestroy()
        {
            // A new delegate for the same method and target compares equal in C#, so the listener
            // added in Start can be matched here.
            MessageHandler.Instance.removeListener(Messages.TAKEN_DAILY_REWARD_CELL, new DelegateDef.Handler(TakenDailyReward));
        }

        /// <summary>
        /// 获得奖励按钮回调函数
        /// </summary>
        /// <param name="obj"></param>
        public void BtnGetRewardClicked(GameObject obj)
        {
            // Nothing is granted here. The click is broadcast, the reward request goes out with
            // the static network callback, and a loading indicator with an empty message is shown
            // while it waits.
            MessageHandler.Instance.notify(Messages.CLICK_DAILY_REWARD);
            // 发送服务器请求
            Network.Instance.RequestGetDailyReward(Network.GetDailyRewardCallback);
            WindowManager.Instance.ShowLoadingProgress(string.Empty);
        }

        /// <summary>
        /// 运行动画
        /// </summary>
        void RunBezierAnimation()
        {
            StartCoroutine("DelayRunAction");
        }

        /// <summary>
        /// Launches the coins one at a time, about 0.01 s apart and at least one frame apart. Each
        /// coin is enabled, flagged for Update, and reparented to the animation root so it can fly
        /// beyond the cell.
        /// </summary>
        IEnumerator DelayRunAction()
        {
            for (int i = 0; i < _animateCoins.Length; i++)
            {
                _runBezierCurve[i] = true;
                _animateCoins[i].gameObject.SetActive(true);
                _animateCoins[i].transform.SetParent(_animationRoot);
                yield return new WaitForSeconds(0.01f);
            }
        }

        /// <summary>
        /// 设置每日签到奖励信息
        /// </summary>
        /// <param name="cellInfo"></param>
        public void SetDailyRewardInfo(Transform animationRoot, Transform coinAnchor, DailyCellInfo cellInfo)
        {
            // The two transforms are the coin start and end that TakenDailyReward and Update read,
            // so this must run before a take.
            _animationRoot = animationRoot;
            _coinAnchor = coinAnchor;
            _isSnakeNode = cellInfo.isSnakeCell;
            _rewardState = cellInfo.rewardState;

            coinRewardNode.SetActive(!_isSnakeNode);
            skinRewardNode.SetActive(_isSnakeNode);

            // The "+" prefix written here still parses: TakenDailyReward calls int.Parse on this
            // text, and "+50" is credited as 50.
            if (!_isSnakeNode)
                coinRewardText.text = string.Format("+{0}", cellInfo.reward);

            // HAS_TAKEN shows a dark day label with a highlighted number and the check mark, with
            // no button. CAN_TAKE shows white text, the highlight background and the button.
            // CANNOT_TAKE shows the same layout greyed out, with no button.
            switch (cellInfo.rewardState)
            {
                case RewardState.HAS_TAKEN:
                    dayText.color = Color.black;
                    // The format string goes through the localization lookup before formatting, so
                    // translations must keep the {0} slot for the day count.
                    dayText.text = string.Format(LocalizationManager.Instance.LocalizationString("第<size=70><color=#FF6765FF>{0}</color></size>天"), cellInfo.dayCount);
                    pickUpText.gameObject.SetActive(false);
                    checkMarkImage.gameObject.SetActive(true);
                    canPickupBackgroundNode.SetActive(false);
                    getRewardButton.gameObject.SetActive(false);
                    break;
                case RewardState.CAN_TAKE:
                    dayText.color = Color.white;
                    dayText.text = string.Format(LocalizationManager.Instance.LocalizationString("第<size=70>{0}</size>天"), cellInfo.dayCount);
                    pickUpText.gameObject.SetActive(true);
                    pickUpText.color = Color.white;
                    checkMarkImage.gameObject.SetActive(false);
                    canPickupBackgroundNode.SetActive(true);
                    getRewardButton.gameObject.SetActive(true);
                    break;
                case RewardState.CANNOT_TAKE:
                    dayText.color = new Color32(206, 206, 206, 255);
                    dayText.text = string.Format(LocalizationManager.Instance.LocalizationString("第<size=70>{0}</size>天"), cellInfo.dayCount);
                    pickUpText.gameObject.SetActive(true);
                    pickUpText.color = new Color32(206, 206, 206, 255);
                    checkMarkImage.gameObject.SetActive(false);
                    canPickupBackgroundNode.SetActive(false);
                    getRewardButton.gameObject.SetActive(false);
                    break;
                // Any other state leaves the visuals as they already were.
                default:
                    break;
            }
        }
    }
}
