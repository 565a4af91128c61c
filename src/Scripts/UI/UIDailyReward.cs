/*
 * Daily login reward panel that builds one cell per reward slot and recomputes each slot's state
 * from DailyRewardManager's progress counters. InitUI runs at Start and again on each
 * TAKEN_DAILY_REWARD message, reusing the cells made on its first run. The close button starts
 * hidden and fades in once a CLICK_DAILY_REWARD message arrives, so the player must interact with
 * a reward before dismissing the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Scripts.Core.Message;
using Scripts.GameLogic.Managers;
using Scripts.UI.Configs;
using DG.Tweening;

namespace Scripts.UI
{
    /// <summary>
    /// 每日登录奖励界面
    /// </summary>
    public class UIDailyReward : MonoBehaviour
    {
        public GameObject _content;
        public Button _btnClose;
        public Image _dialogBg;

        public Transform animationRoot;
        public Transform coinAnchor;

        /// <summary>
        /// Filled once by InitUI; later calls only refresh these cells.
        /// </summary>
        List<UIDailyRewardCell> _rewardCells = new List<UIDailyRewardCell>();

        // Start is called before the first frame update
        void Start()
        {
            EventTriggerListener.Get(_btnClose.gameObject).onClick += BtnCloseClicked;

            // 监听奖励领取获得
            MessageHandler.Instance.addListener(Messages.TAKEN_DAILY_REWARD, TakenDailyReward);
            // 监听点掉某个奖励，按钮有未关闭的转成可关闭的
            MessageHandler.Instance.addListener(Messages.CLICK_DAILY_REWARD, ShowCloseBtn);
            // Stays hidden until ShowCloseBtn runs after a reward click.
            _btnClose.gameObject.SetActive(false);
            InitUI();
        }

        private void OnDestroy()
        {
            MessageHandler.Instance.removeListener(Messages.TAKEN_DAILY_REWARD, TakenDailyReward);
            MessageHandler.Instance.removeListener(Messages.CLICK_DAILY_REWARD, ShowCloseBtn);
        }

        /// <summary>
        /// 显示关闭按钮的同时,播放一个动画
        /// </summary>
        private void ShowCloseBtnAnimation() 
        {
            _btnClose.gameObject.SetActive(true);
            // Alpha is snapped to 0 instantly, then faded to full over one second.
            _btnClose.GetComponent<Image>().DOFade(0, 0);
            _btnClose.GetComponent<Image>().DOFade(1, 1);
        }

        /// <summary>
        /// 点击奖励之后显示关闭按钮
        /// </summary>
        /// <param name="objs"></param>
        private void ShowCloseBtn(params object[] objs) 
        {
            ShowCloseBtnAnimation();
        }
  
        /// <summary>
        /// 任务领取之后重新刷新UI
        /// </summary>
        /// <param name="objs"></param>
        private void TakenDailyReward(params object[] objs) 
        {
            InitUI();
            
        }

        public void BtnCloseClicked(GameObject obj) 
        {
            Destroy(gameObject);
        }

        private void InitUI() 
        {
            // 初始化数据
            if (_rewardCells.Count == 0)
            {
                // Each cell is a fresh prefab instance, parented with worldPositionStays false so
                // it takes the content's layout.
                for (int i = 0; i < DailyRewardManager.DAILY_REWARD_COUNT; i++)
                {
                    UIDailyRewardCell rewardCell = Instantiate(Resources.Load("Prefab/UI/UIDailyRewardCell", typeof(UIDailyRewardCell))) as UIDailyRewardCell;
                    _rewardCells.Add(rewardCell);
                    rewardCell.transform.SetParent(_content.transform, false);
                }
            }
            // 不保存状态，可领状态-->已领状态-->不可领状态
            for (int i = 0; i < DailyRewardManager.DAILY_REWARD_COUNT; i++)
            {
                // The three checks run in order, and later ones overwrite earlier ones. With
                // TargetProgress 3 and TakenProgress 2, slots 1 and 2 end as HAS_TAKEN, slot 3 as
                // CAN_TAKE, and slots 4 onward as CANNOT_TAKE. Once TakenProgress reaches 3, slot
                // 3 becomes HAS_TAKEN.
                if (DailyRewardManager.Instance.TargetProgress == i + 1)
                {
                    DailyRewardManager.Instance.dailyInfos[i].rewardState = RewardState.CAN_TAKE;
                }
                if (DailyRewardManager.Instance.TakenProgress >= i + 1)
                {
                    DailyRewardManager.Instance.dailyInfos[i].rewardState = RewardState.HAS_TAKEN;
                }
                if (DailyRewardManager.Instance.TargetProgress < i + 1)
                {
                    DailyRewardManager.Instance.dailyInfos[i].rewardState = RewardState.CANNOT_TAKE;
                }
                // The state is written into the manager's shared dailyInfos entry before the cell
                // reads it, so other readers of dailyInfos see the same state.
                _rewardCells[i].SetDailyRewardInfo(animationRoot, coinAnchor,DailyRewardManager.Instance.dailyInfos[i]);
            }
        }
    }
}
