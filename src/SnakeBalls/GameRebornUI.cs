/*
 * Game-over panel for the snake game. Start shows a random tip, records end-of-run stats through
 * GameOver, and shows the reborn button only when the game allows a reborn and a rewarded video is
 * ready. Otherwise only the no-ads restart button is shown. Pressing reborn plays the video, and
 * the result comes back as a REWARD_AD_SUCCESS or REWARD_AD_FAIL message: success resumes the run
 * and destroys the panel, while failure takes the restart path. ReStartGame slides the panels
 * away, and 0.4 s later RestartGameImp reports the run, resets score and reborn state, and opens
 * the next screen.
 */
using DG.Tweening;
using Scripts.Core.Message;
using Scripts.Core.Resource;
using Scripts.Manager;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SnakeBalls
{
    public class GameRebornUI : MonoBehaviour
    {
        public CanvasGroup _canvasGroup;

        public Image topBackgroundImage;
        public Text gameTip;
        public Button _btnRebornClick;
        public Button _btnAgain;
        public Button _btnAgainNoAds;
        public Text evaluationShow;
        public Text scoreShow;
        public Text txtBestScore;
        public Image titleBg;
        public GameObject _panelTop;
        public GameObject _panelTopDest;
        public Image[] _stars;

        public GameObject _singleModePanel;
        public GameObject _multiModePanel;
        public Text _multiBestRank;
        public Text _multiBestScore;
        public Text _multiCurrentRank;
        public Text _multiCurrentScore;
        public Image _imgDi;
        public Image _imgMing;


        /// <summary>
        /// Shown text is passed through LocalizationString, so these entries also act as lookup
        /// keys.
        /// </summary>
        private string[] _tips = new string[]{
                    "听说得高分的秘诀是多撞星星砖块",
                    "无敌时挑数字最大的砖块来撞",
                    "每次和砖块撞击都会加分",
                    "不要光顾着吃球，注意选择道路",
                    "吃最大的球，撞最小的方块",
                };

        private string[] _funMsg = new string[]{
                    "这只蛇很容易晕，如果你不停的晃它",
                    "蛇吃东西会变长，而你吃东西会变胖",
                    "撞方块其实很疼，只是这条蛇忍着不说",
                    "星星方块的里面是芒果汁",
                    "皮肤系统即将到来"
                };

        /// <summary>
        /// GameOver runs inside Start, so stats and best scores are saved as soon as the panel is
        /// created, before the player picks reborn or restart.
        /// </summary>
        void Start()
        {
            ShowGameTips();
            GameOver();

            AdManager.GetInstance().HideBanner();

            // The ad request is logged whenever a reborn is allowed, even if no video turns out to
            // be ready. The show event is logged only once the reborn button is actually made
            // visible.
            if (GameManager.GetInstance().CanReborn())
            {
                Network.Instance.ReportAdLog("", Network.AdType.RewardVideo, Network.AdLogType.Request, AdSource.RELIVE);
                if (AdManager.GetInstance().IsRewardVideoAdsAvaliable())
                {
                    EventTriggerListener.Get(_btnRebornClick.gameObject).onClick += TryReborn;
                    _btnRebornClick.gameObject.SetActive(true);
                    _btnAgain.gameObject.SetActive(true);
                    _btnAgainNoAds.gameObject.SetActive(false);

                    Network.Instance.ReportAdLog("", Network.AdType.RewardVideo, Network.AdLogType.Show, AdSource.RELIVE);
                }
                else
                {
                    HideRebornBtn();
                }
            }
            else
            {
                HideRebornBtn();
            }

            //multi
            _multiCurrentRank.text = GameManager.GetInstance().MultiRank.ToString();
            _multiCurrentScore.text = GameManager.score.ToString();
            // The best rank defaults to 20 when none is stored, and a lower number is a better
            // rank. GameOver has already updated both multiplayer bests by this point, so the
            // values read here include the current run.
            int multiBestRank = PlayerPrefs.GetInt("MultiBestRank", 20);
            _multiBestRank.text = multiBestRank.ToString();
            int multiBestScore = PlayerPrefs.GetInt("MultiBestScore", 0);
            _multiBestScore.text = string.Format("{0}", multiBestScore);


            // Both restart buttons lead to the same animated restart.
            EventTriggerListener.Get(_btnAgain.gameObject).onClick += BtnBackToMenu;
            EventTriggerListener.Get(_btnAgainNoAds.gameObject).onClick += BtnBackToMenu;

            // These listeners are removed in OnDestroy. Without that, a later ad result could
            // reach a destroyed panel.
            MessageHandler.Instance.addListener(Messages.REWARD_AD_SUCCESS, RewardAdCompleted);
            MessageHandler.Instance.addListener(Messages.REWARD_AD_FAIL, RewardAdFail);

            _canvasGroup.blocksRaycasts = true;
            // Both panels slide to the destination's height, and the multiplayer panel lands 50
            // units higher. ReStartGame later slides each panel up by its own height.
            _panelTop.transform.DOLocalMoveY(_panelTopDest.transform.localPosition.y, 0.6f);
            _multiModePanel.transform.DOLocalMoveY(_panelTopDest.transform.localPosition.y + 50, 0.6f);

            // For languages grouped as Others, the title and evaluation text are hidden and an
            // English background image is loaded in their place.
            if (LocalizationManager.Instance.Language == LocalizationManager.SystemLanguage.Others)
            {
                titleBg.gameObject.SetActive(false);
                evaluationShow.gameObject.SetActive(false);

                AssetRef.SetImage(topBackgroundImage, "Prefab/UI/Localization/en/ui_gameresult_top_background_en");
            }

            for (int i = 0; i < _stars.Length; i++)
            {
                _stars[i].gameObject.SetActive(true);
            }
            scoreShow.gameObject.SetActive(true);

            if (LocalizationManager.Instance.Language == LocalizationManager.SystemLanguage.Chinese)
            {
                _imgDi.gameObject.SetActive(true);
                _imgMing.gameObject.SetActive(true);
            }
            else
            {
                _imgDi.gameObject.SetActive(false);
                _imgMing.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Undoes the two message subscriptions made in Start.
        /// </summary>
        private void OnDestroy()
        {
            MessageHandler.Instance.removeListener(Messages.REWARD_AD_SUCCESS, RewardAdCompleted);
            MessageHandler.Instance.removeListener(Messages.REWARD_AD_FAIL, RewardAdFail);
        }

        // Update is called once per frame
        public void Update()
        {

        }

        public void BtnBackToMenu(GameObject obj)
        {
            ReStartGame();
        }

        /// <summary>
        /// Only starts the video. The outcome arrives later through the reward ad messages handled
        /// below.
        /// </summary>
        public void TryReborn(GameObject obj)
        {
            AdManager.GetInstance().ShowVideoAd();
            Network.Instance.ReportAdLog("", Network.AdType.RewardVideo, Network.AdLogType.Clicked, AdSource.RELIVE);
        }

        /// <summary>
        /// Restores the game before destroying the panel: it marks the reborn, continues the player
        /// snake, restarts music, starts fury in single mode, resumes play, shows the score again
        /// and requests the next banner and video.
        /// </summary>
        public void ReBornSuccess()
        {
            GameManager.GetInstance().RebornSuccess();
            GameManager.GetInstance().IsJustReborn = true;
            SnakeManager.Instance.GetPlayerSnake().OnContinue();
            SoundManager.GetInstance().StopBgmAudio();
            SoundManager.GetInstance().PlayBgmAudio();

            if (GameManager.GetInstance().GameMode == GameMode.Single)
            {
                FuryManager.Instance.StartFury();
            }

            GuideAnimation.GetInstance().isShowGameOverUI = false;

            GameManager.ResumeGame(false);

            MessageHandler.Instance.notify(Messages.TOGGLE_SCORE, true);

            AdManager.GetInstance().RequestBanner();

            AdManager.GetInstance().RequestVideoAd();

            Destroy(this.gameObject);
        }

        /// <summary>
        /// A failed or skipped video is handled like pressing restart, and a fresh video is
        /// requested for the next game over.
        /// </summary>
        public void ReBornFail()
        {
            SoundManager.GetInstance().StopBgmAudio();
            SoundManager.GetInstance().PlayBgmAudio();

            GuideAnimation.GetInstance().isShowGameOverUI = false;

            ReStartGame();

            AdManager.GetInstance().RequestVideoAd();
        }

        /// <summary>
        /// Hides the in-game score, broadcasts GAME_RESULT and updates saved bests. In multiple
        /// mode a rank is stored only if it beats the saved one. For example, with nothing saved, a
        /// rank of 5 is compared against the default 20 and stored.
        /// </summary>
        public void GameOver()
        {
            GuideAnimation.GetInstance().isShowGameOverUI = true;
            MessageHandler.Instance.notify(Messages.TOGGLE_SCORE, false);
            MessageHandler.Instance.notify(Messages.GAME_RESULT);

            if (GameManager.GetInstance().GameMode == GameMode.Single)
            {
                if (GameManager.score > 50)
                {
                    TrackingManager.Instance.TenjinEvent(TrackingManager.TenjinEventType.SCORE_50);
                }
            }
            else if (GameManager.GetInstance().GameMode == GameMode.Multiple)
            {
                int multiBestScore = PlayerPrefs.GetInt("MultiBestScore", 0);
                if (GameManager.score > multiBestScore)
                {
                    PlayerPrefs.SetInt("MultiBestScore", GameManager.score);
                }

                int multiBestRank = PlayerPrefs.GetInt("MultiBestRank", 20);
                if (GameManager.GetInstance().MultiRank < multiBestRank)
                {
                    PlayerPrefs.SetInt("MultiBestRank", GameManager.GetInstance().MultiRank);
                }
            }

            // Only one bucket fires per run, and the upper bounds are inclusive. A score of 100
            // records SCORE_50, while 101 records SCORE_100.
            if (GameManager.score > 50 && GameManager.score <= 100)
            {
                TrackingManager.Instance.RecordEventOneTime(TrackingManager.AdTrackingType.SCORE_50);
            }
            else if (GameManager.score > 100 && GameManager.score <= 200)
            {
                TrackingManager.Instance.RecordEventOneTime(TrackingManager.AdTrackingType.SCORE_100);
            }
            else if (GameManager.score > 200 && GameManager.score <= 500)
            {
                TrackingManager.Instance.RecordEventOneTime(TrackingManager.AdTrackingType.SCORE_200);
            }
            else if (GameManager.score > 500)
            {
                TrackingManager.Instance.RecordEventOneTime(TrackingManager.AdTrackingType.SCORE_500);
            }

            ShowEvaluationUI();
        }

        /// <summary>
        /// Picks the evaluation text and title image by score band, with lower bounds inclusive.
        /// For example, 120 falls in the under-200 band and loads title_2, and exactly 1000 gets
        /// title_5.
        /// </summary>
        public void ShowEvaluationUI()
        {
            if (GameManager.score < 50)
            {
                evaluationShow.text = "呆头蛇";
                AssetRef.SetImage(titleBg, "Prefab/Titles/title_1");
            }
            else if (GameManager.score < 200)
            {
                evaluationShow.text = "木头蛇";
                AssetRef.SetImage(titleBg, "Prefab/Titles/title_2");
            }
            else if (GameManager.score < 500)
            {
                evaluationShow.text = "石头蛇";
                AssetRef.SetImage(titleBg, "Prefab/Titles/title_3");
            }
            else if (GameManager.score < 1000)
            {
                evaluationShow.text = "砖头蛇";
                AssetRef.SetImage(titleBg, "Prefab/Titles/title_4");
            }
            else
            {
                evaluationShow.text = "铁头蛇";
                AssetRef.SetImage(titleBg, "Prefab/Titles/title_5");
            }

            // A new high score is saved locally and reported to the leaderboard and the server
            // only when it strictly beats the stored one.
            int highestScore = PlayerPrefs.GetInt("HighestScore", 0);
            if (GameManager.score > highestScore)
            {
                PlayerPrefs.SetInt("HighestScore", GameManager.score);
                GameCenterManager.Instance.ReportScore(GameManager.score);
                Network.Instance.UploadBestScore(GameManager.score);
            }

            string mScore = GameManager.score + "";
            SetStarPosition(GameManager.score);
            // The best score is read back after the possible update above, so a new record shows
            // as the current score.
            string mHighestScore = PlayerPrefs.GetInt("HighestScore", 0).ToString();
            scoreShow.text = mScore;
            txtBestScore.text = string.Format(LocalizationManager.Instance.LocalizationString("最高得分:   {0}"), mHighestScore);
        }

        /// <summary>
        /// Spreads the four stars according to how many digits the score has. For example, 57 takes
        /// the two-digit branch, which puts stars at ±140 and ±180. Scores above 999 leave the
        /// stars where they already are.
        /// </summary>
        private void SetStarPosition(int score)
        {
            if (score > 9999)
            {
            }
            else if (score > 999)
            {
            }
            else if (score > 99)
            {
                _stars[0].transform.localPosition = new Vector3(-190, -100, 0);
                _stars[1].transform.localPosition = new Vector3(190, -100, 0);

                _stars[2].transform.localPosition = new Vector3(-240, -44, 0);
                _stars[3].transform.localPosition = new Vector3(240, -44, 0);
            }
            else if (score > 9)
            {
                _stars[0].transform.localPosition = new Vector3(-140, -100, 0);
                _stars[1].transform.localPosition = new Vector3(140, -100, 0);

                _stars[2].transform.localPosition = new Vector3(-180, -44, 0);
                _stars[3].transform.localPosition = new Vector3(180, -44, 0);
            }
            else
            {
                _stars[0].transform.localPosition = new Vector3(-90, -100, 0);
                _stars[1].transform.localPosition = new Vector3(90, -100, 0);

                _stars[2].transform.localPosition = new Vector3(-120, -44, 0);
                _stars[3].transform.localPosition = new Vector3(120, -44, 0);
            }
        }

        private void RewardAdCompleted(params object[] objs)
        {
            ReBornSuccess();
        }

        private void RewardAdFail(params object[] objs)
        {
            ReBornFail();
        }

        /// <summary>
        /// Runs 0.4 s after ReStartGame. It bumps the ad game counter and, if an interstitial
        /// shows, flags it on GameManager; otherwise it restarts the music. It then reports the
        /// run, resets reborn time, clears the score, and opens either the challenge update screen
        /// or the start UI before destroying the panel.
        /// </summary>
        public void RestartGameImp()
        {
            //每次游戏结束+1
            AdManager.GetInstance().LastAdGameInterval++;
            if (AdManager.GetInstance().ShowInterstitial())
            {
                GameManager.GetInstance().HasShowInterstitial = true;
            }
            else
            {
                SoundManager.GetInstance().StopBgmAudio();
                SoundManager.GetInstance().PlayBgmAudio();
            }

            MessageHandler.Instance.notify(Messages.GAME_END);

            // This report reads score and reborn time before they are reset below, so the order
            // matters.
            Network.Instance.ReportGameResult(GameManager.score, GameManager.GetInstance().SingleGameTime,
                    GameManager.GetInstance().CurrentRebornTime, SkinManager.Instance.SelectedSkinId, GameManager.GetInstance().GameMode);

            GameManager.GetInstance().ResetRebornTime();

            GameManager.GetInstance().ChallengeGameCountForComplete++;
            GuideAnimation.GetInstance().isShowGameOverUI = false;
            // Score is zeroed and SCORE_CHANGED is broadcast so listeners show 0 before the next
            // game begins.
            GameManager.score = 0;
            MessageHandler.Instance.notify(Messages.SCORE_CHANGED, 0);

            // ChallengeGameCountForComplete is incremented just above, so this check already
            // counts the game that just ended.
            if (GameManager.GetInstance().challengeManager.IsCurrentChallengeCompleted())
            {
                WindowManager.Instance.ShowGameChallengeUpdateUI();
            }
            else
            {
                GuideAnimation.GetInstance().StartUIFalse();
            }

            Destroy(this.gameObject);
        }

        /// <summary>
        /// A coin flip chooses between the tip list and the fun-message list, then a random entry
        /// from that list is shown after its localized heading.
        /// </summary>
        public void ShowGameTips()
        {
            //true：小提示，false：有趣消息
            bool isTip = UnityEngine.Random.Range(0f, 1f) > 0.5f;
            int index = 0;
            string strHead = string.Empty;
            string msg = string.Empty;
            if (isTip)
            {
                index = UnityEngine.Random.Range(0, _tips.Length);
                msg = _tips[index];
                strHead = "小提示：";
            }
            else
            {
                index = UnityEngine.Random.Range(0, _funMsg.Length);
                strHead = "你知道吗？";
                msg = _funMsg[index];
            }

            gameTip.text = LocalizationManager.Instance.LocalizationString(strHead) + LocalizationManager.Instance.LocalizationString(msg);
        }

        /// <summary>
        /// Raycasts are blocked off at once so buttons cannot be pressed again while the panels
        /// slide away. The delay of 0.4 s is shorter than the 0.6 s slide.
        /// </summary>
        public void ReStartGame()
        {
            _canvasGroup.blocksRaycasts = false;
            _panelTop.transform.DOLocalMoveY(_panelTop.transform.localPosition.y + _panelTop.GetComponent<RectTransform>().sizeDelta.y, 0.6f);
            _multiModePanel.transform.DOLocalMoveY(_multiModePanel.transform.localPosition.y + _multiModePanel.GetComponent<RectTransform>().sizeDelta.y, 0.6f);
            DelayToInvoke.GetInstance().DelayToCall(() =>
            {
                RestartGameImp();
            }, 0.4f);
        }

        /// <summary>
        /// Used when no reborn is possible, so only the no-ads restart button stays visible.
        /// </summary>
        void HideRebornBtn()
        {
            EventTriggerListener.Get(_btnRebornClick.gameObject).onClick += BtnBackToMenu;
            _btnRebornClick.gameObject.SetActive(false);
            _btnAgain.gameObject.SetActive(false);
            _btnAgainNoAds.gameObject.SetActive(true);
        }

        /// <summary>
        /// Any type other than SINGLE_MODE or MULTI_MODE leaves both panels as they are.
        /// </summary>
        public void SetRebornType(GameRebornType type)
        {
            if (type == GameRebornType.SINGLE_MODE)
            {
                _singleModePanel.SetActive(true);
                _multiModePanel.SetActive(false);
            }
            else if (type == GameRebornType.MULTI_MODE)
            {
                _singleModePanel.SetActive(false);
                _multiModePanel.SetActive(true);
            }
        }
    }
}
