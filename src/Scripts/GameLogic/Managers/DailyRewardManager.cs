/*
 * Holds the daily sign-in state as a plain singleton, not a component, created on the first
 * Instance access. TakenReward counts one more claim and saves it to PlayerPrefs together with the
 * day value from TimeUtil.DaysToLogin. InitCurrentProgress folds a taken count into the
 * DAILY_REWARD_COUNT cycle and sets the target to the next day. CanSignToday is set by other code,
 * and NeedShowDailyReward only returns it.
 */
using System.Collections.Generic;
using Scripts.Tables;
using Scripts.UI;
using Scripts.Utils;
using UnityEngine;

namespace Scripts.GameLogic.Managers {
    public class DailyRewardManager {
        public bool CanSignToday = false;
        public List<DailyCellInfo> dailyInfos = new List<DailyCellInfo>();

        private int _takenProgress;
        private int _targetProgress;
        private int _lastRewardDate;
        private static DailyRewardManager _instance;
        /// <summary>
        /// A static field rather than a const, so it can change at run time; InitCurrentProgress
        /// reads it on every call.
        /// </summary>
        public static int DAILY_REWARD_COUNT = 5;//除蛇皮以外的次数

        private DailyRewardManager() {
        }

        public int TakenProgress {
            get { return _takenProgress; }
            set { _takenProgress = value; }
        }

        public int TargetProgress {
            get { return _targetProgress; }
            set { _targetProgress = value; }
        }

        // 领取
        public void TakenReward() {
            // Increments without wrapping, so the saved count can pass DAILY_REWARD_COUNT; the
            // cycle is applied only in InitCurrentProgress.
            _takenProgress++;
            PlayerPrefs.SetInt("TakenProgress", _takenProgress);

            // The value is turned to text and parsed back; int.Parse throws if that text is not a
            // plain integer.
            _lastRewardDate = int.Parse(TimeUtil.DaysToLogin().ToString());
            PlayerPrefs.SetInt("LastRewardDate", _lastRewardDate);
        }

        public void SetDailyRewards(List<DailyCellInfo> dailyRewards) {
            // Stores the caller's list itself, so later edits to that list show through
            // dailyInfos.
            dailyInfos = dailyRewards;
        }

        public void InitCurrentProgress(int takenProgress) {
            _takenProgress = takenProgress;

            //不要蛇皮的总数
            _takenProgress = _takenProgress % DAILY_REWARD_COUNT;

            // The next day of the cycle, so 7 taken gives taken 2 and target 3.
            _targetProgress = _takenProgress + 1;
        }

        public void Init() {
        }

        public static DailyRewardManager Instance {
            get {
                if (_instance == null) {
                    _instance = new DailyRewardManager();
                }

                return _instance;
            }
        }

        public bool NeedShowDailyReward() {
            return CanSignToday;
        }

    }

    /// <summary>
    /// One cell of the daily reward grid; plain data filled in by other code.
    /// </summary>
    public class DailyCellInfo {
        public int dayCount;
        public int reward;
        public bool hasTakenReward;
        public bool isSnakeCell;
        public bool canGetReward;
        public RewardState rewardState;
    }
}
