/*
 * Drives the main menu. Start wires up button callbacks and message listeners, fills in high
 * score, coins, lottery cost and multiplayer profile from PlayerPrefs and the GameManager
 * singleton, and swaps in language-specific buttons and images. The mode buttons set
 * GameManager.GameMode, and RefreshModeButtons redraws the panels from it. Starting a game or
 * opening the skin screen destroys the menu. OnDestroy then removes the listeners that Start added
 * and stops the start button's looping tween. Challenge messages redraw the challenge panel and
 * advance GameManager's current challenge.
 */
using Scripts.Core.Message;
using Scripts.Core.Resource;
using Scripts.Core.Scene;
using Scripts.UI;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIStartGame : MonoBehaviour {

    public GameObject rankContainer;
    public GameObject skinContainer;
    public GameObject shareContainer;
    public GameObject settingContainer;
    public Button _btnSkin;
    public Button _btnStart;
    public Button _btnRank;
    public Button _btnShare;
    public Image skinButtonImage;
    public Image rankButtonImage;
    public Image shareButtonImage;
    public Image settingButtonImage;
    public Image buySkinBottomImage;
    public Text _darkHighScore;
    public Button _btnRemoveAd;
    public Button _btnSetting;
    public Text _txtCoin;
    public Button _btnBuySkin;

    public UIChallengeInfoPanel challengeInfoPanel;
	private int _clickedCount = 0;

    public Text _txtSkinCost;

    public Button _hiddenButton; //用户点击5下显示ID，方便问题追踪
    /// <summary>
    /// Length of the current run of quick hidden-button clicks. It restarts at 1 after a gap of a
    /// second or more.
    /// </summary>
    private int _hiddenButtonClickCount = 0;
    /// <summary>
    /// Real time of the previous hidden-button click, unaffected by timeScale.
    /// </summary>
    private float _lastHiddenButtonClickTime = 0f;

    public Button changeSingleModeButton;
    public Button changeMultiModeButton;
    public Button _btnChangeModeLeft;
    public Button _btnChangeModeRight;

    public GameObject singleModePanel;
    public GameObject multiModePanel;
    public GameObject singleModeActiveFlag;
    public GameObject singleModeDisactiveFlag;
    public GameObject multiModeActiveFlag;
    public GameObject multiModeDisactiveFlag;

    public Text _txtMultiRank;
    public Text _txtMultiScore;
    public Text _txtMultiName;
    public Button _btnMultiName;

    void Start () {
        // Pulses the start button between full scale and 0.9 over one second each way, forever.
        // OnDestroy kills this tween.
        _btnStart.transform.DOScale(new Vector3(0.9f, 0.9f, 0.9f), 1)
                .SetLoops(-1, LoopType.Yoyo);
        // button event init
        EventTriggerListener.Get(_btnSkin.gameObject).onClick += BtnSkinClicked;
        EventTriggerListener.Get(_btnStart.gameObject).onClick += BtnStartClicked;
        EventTriggerListener.Get(_btnRank.gameObject).onClick += BtnRankClicked;
        EventTriggerListener.Get(_btnShare.gameObject).onClick += BtnShareClicked;
        // Share, rank and remove-ad buttons shrink while pressed and grow back on release.
        EventTriggerListener.Get(_btnShare.gameObject).onDown += BtnDown;
        EventTriggerListener.Get(_btnShare.gameObject).onUp += BtnUp;
        EventTriggerListener.Get(_btnRank.gameObject).onDown += BtnDown;
        EventTriggerListener.Get(_btnRank.gameObject).onUp += BtnUp;
        EventTriggerListener.Get(_btnRemoveAd.gameObject).onDown += BtnDown;
        EventTriggerListener.Get(_btnRemoveAd.gameObject).onUp += BtnUp;
        EventTriggerListener.Get(_btnRemoveAd.gameObject).onClick += BtnRemoveAdClicked;
        EventTriggerListener.Get(_btnSetting.gameObject).onClick += BtnSettingClicked;
        EventTriggerListener.Get(_btnBuySkin.gameObject).onClick += BtnBuySkinClicked;

        // The mode tabs and the arrow buttons share the same two handlers.
        EventTriggerListener.Get(changeSingleModeButton.gameObject).onClick += BtnLeftChangeModeClicked;
        EventTriggerListener.Get(changeMultiModeButton.gameObject).onClick += BtnRightChangeModeClicked;
        EventTriggerListener.Get(_btnChangeModeLeft.gameObject).onClick += BtnLeftChangeModeClicked;
        EventTriggerListener.Get(_btnChangeModeRight.gameObject).onClick += BtnRightChangeModeClicked;
        EventTriggerListener.Get(_btnMultiName.gameObject).onClick += BtnMultiNameClicked;

        _hiddenButtonClickCount = 0;
        _lastHiddenButtonClickTime = Time.realtimeSinceStartup;
        _hiddenButton.onClick.AddListener(OnHiddenButtonClicked);

        // Copies the score stored under the older key into HighestScore when it is larger. For
        // example, 120 against 90 writes 120, so the label shows the larger of the two.
        int highScore = PlayerPrefs.GetInt ("HightScore", 0);
        int highestScore = PlayerPrefs.GetInt ("HighestScore", 0);
        if (highScore > highestScore) {
            PlayerPrefs.SetInt ("HighestScore", highScore);
        }
        _darkHighScore.text = PlayerPrefs.GetInt ("HighestScore", 0).ToString ();
        _txtCoin.text = PlayerPrefs.GetInt ("TotalCoin", 0).ToString ();
        // HasPlayed is only set below, so the comment dialog can appear from the second menu start
        // onward, and only if no interstitial was flagged since the previous start.
        if (GameManager.GetInstance ().HasPlayed && 
            ! GameManager.GetInstance ().HasShowInterstitial 
            ) {
            CommentManager.Instance.ShowCommentDialog ();
        }
        GameManager.GetInstance ().HasPlayed = true;
        GameManager.GetInstance ().HasShowInterstitial = false;
        if (Screen.width == 1125 && Screen.height == 2436) {
            // ipho x ,
        }
        float scaleFactor = ScenesManager.Instance.CurrentScene ().UIRoot.GetComponent<Canvas> ().scaleFactor;
        if (scaleFactor > 1f) {
        }
        if (scaleFactor > 1.4f) {
            // ipad
        }
	    _clickedCount = 0;
        // Each listener added here has a matching removeListener in OnDestroy. Keep the two lists
        // in step.
        MessageHandler.Instance.addListener(Messages.CHALLENGE_START, OnChallengeStart);
        MessageHandler.Instance.addListener(Messages.CHALLENGE_UPDATE, OnChallengeUpdate);
        MessageHandler.Instance.addListener(Messages.CHALLENGE_COMPLETE, OnChallengeComplete);
        MessageHandler.Instance.addListener(Messages.CHALLENGE_REWARD, OnChallengeReward);
        MessageHandler.Instance.addListener(Messages.BUY_SKIN_COST_UPDATE, BuySkinCostUpdate);
        HandleChallengeInfoOnStart();

        MessageHandler.Instance.addListener(Messages.TOTAL_COIN_CHANGED, CoinUpdated);
        MessageHandler.Instance.addListener(Messages.BEST_SCORE_CHANGED, BestScoreChanged);
        MessageHandler.Instance.addListener(Messages.MULTI_NICK_NAME, NickNameChanged);

        // Both popups are requested on every menu start. The protocol popup appears while
        // HasShowPrivacy1 is missing or not 1, since GetInt then returns 0 or another value.
        WindowManager.Instance.ShowDailyReward();
        if (PlayerPrefs.GetInt("HasShowPrivacy1") != 1) {
            WindowManager.Instance.ShowUIPopupUserProtocol();
        }
        // The lottery button is hidden only when coins are below the current cost and no skin is
        // available. BuySkinCostUpdate applies the same rule later.
        if (GameManager.GetInstance().TotalCoin < GameManager.GetInstance().GetCurrentLotteryCost() && !SkinManager.Instance.HasAvaliableSkin())
        {
            // 钱不够买彩票时需要隐藏抽彩票按钮
            _btnBuySkin.gameObject.SetActive(false);
        }
        else
        {
            _btnBuySkin.gameObject.SetActive(true);
        }

        _txtSkinCost.text = GameManager.GetInstance().GetCurrentLotteryCost().ToString();
        // Rank and share are always hidden. The remove-ad button is hidden here and shown again
        // below for non-Chinese languages.
        rankContainer.SetActive(false);
        shareContainer.gameObject.SetActive(false);
        _btnRemoveAd.gameObject.SetActive(false);

		//MultiMode
        string defaultNickName = string.Empty;
        // The language-based nickname is only a fallback for when no NickName has been saved.
        if (LocalizationManager.Instance.Language == LocalizationManager.SystemLanguage.Chinese) {
            defaultNickName = "游客";
        } else {
            defaultNickName = "Tourist";
        }
        string nickName = PlayerPrefs.GetString("NickName", defaultNickName);
        _txtMultiName.text = nickName;

        // Without a saved value, the multiplayer best rank shows 20.
        int multiBestRank = PlayerPrefs.GetInt("MultiBestRank", 20);
        _txtMultiRank.text = multiBestRank.ToString();

        int multiBestScore = PlayerPrefs.GetInt("MultiBestScore", 0);
        _txtMultiScore.text = multiBestScore.ToString();

        // 根据语言显示不同按钮
        if (LocalizationManager.Instance.Language == LocalizationManager.SystemLanguage.Chinese) {
            _btnRemoveAd.gameObject.SetActive(false);
        } else {
            _btnRemoveAd.gameObject.SetActive(true);
            // 替换图片
            skinButtonImage.SetImage("Prefab/UI/Localization/en/ui_main_button_skin_en");
            rankButtonImage.SetImage("Prefab/UI/Localization/en/ui_main_button_rank_en");
            shareButtonImage.SetImage("Prefab/UI/Localization/en/ui_main_button_share_en");
            settingButtonImage.SetImage("Prefab/UI/Localization/en/ui_main_button_setting_en");
            buySkinBottomImage.SetImage("Prefab/UI/Localization/en/ui_main_newsnake_bottom");
        }

        // Draws the mode panels from GameManager's current GameMode, so the menu opens in
        // whichever mode was last set.
        RefreshModeButtons();

        // Removes any AI snakes through SnakeManager each time the menu starts.
        SnakeManager.Instance.ClearAISnakes();
    }

    /// <summary>
    /// If the current challenge's reward was already collected, this moves to the next challenge
    /// before drawing. A non-negative lastChallengeProgress animates the panel from that value
    /// after half a second. A negative one draws current progress with no animation.
    /// </summary>
    private void HandleChallengeInfoOnStart() {
        bool rewarded = GameManager.GetInstance().challengeManager.IsCurrentChallengeRewarded();
        if (rewarded) {
            GameManager.GetInstance().challengeManager.SwitchNextChallenge();
        }
        bool hasLastProgress = GameManager.GetInstance().lastChallengeProgress >= 0;
        if (hasLastProgress) {   
            ShowChallengeInfo(true, GameManager.GetInstance().lastChallengeProgress, 0.5f);
        } else {
            ShowChallengeInfo(false, null);
        }
    }

    private void OnChallengeStart(params object[] args) {
        ShowChallengeInfo(false, null);
    }
    
    /// <summary>
    /// Animates with a null start progress, so the panel decides where the animation begins.
    /// </summary>
    private void OnChallengeUpdate(params object[] args) {
        ShowChallengeInfo(true);
    }

    /// <summary>
    /// Completion collects the reward at once, with no user input.
    /// </summary>
    private void OnChallengeComplete(params object[] args) {
        GameManager.GetInstance().challengeManager.PickUpReward();
    }

    private void OnChallengeReward(params object[] args) {
        GameManager.GetInstance().challengeManager.SwitchNextChallenge();
    }

    /// <summary>
    /// Draws the current challenge and stores its progress in lastChallengeProgress, which becomes
    /// the start value for the next animated draw. Without animation, start and end progress are
    /// equal. With no challenge, the panel is cleared and the stored progress is set to 0, so the
    /// next HandleChallengeInfoOnStart animates from 0.
    /// </summary>
    private void ShowChallengeInfo(bool needAnimation, int? lastProgress = null, float delay = 0) {
        ChallengeBase currentChallenge = GameManager.GetInstance().challengeManager.GetCurrentChallenge();
        if (currentChallenge == null) {
            challengeInfoPanel.ClearContent();
            GameManager.GetInstance().lastChallengeProgress = 0;
        } else {
            challengeInfoPanel.SetContent(currentChallenge,
                needAnimation ? lastProgress : currentChallenge.progress,
                currentChallenge.progress,
                GameManager.GetInstance().IsNewChallenge,
                delay
            );
            GameManager.GetInstance().lastChallengeProgress = currentChallenge.progress;
        }
    }

    private void BtnMultiNameClicked(GameObject obj) {
        WindowManager.Instance.ShowEnterMultiName();
    }

    /// <summary>
    /// Shows one panel and one active flag per mode, and enables only the arrow leading to the
    /// other mode. In Multiple, for example, the left arrow back to Single is interactable and the
    /// right arrow is not.
    /// </summary>
    private void RefreshModeButtons() {
        var isMulti = GameManager.GetInstance().GameMode == GameMode.Multiple;

        singleModePanel.SetActive(!isMulti);
        multiModePanel.SetActive(isMulti);
                
        singleModeActiveFlag.SetActive(!isMulti);
        singleModeDisactiveFlag.SetActive(isMulti);
        multiModeActiveFlag.SetActive(isMulti);
        multiModeDisactiveFlag.SetActive(!isMulti);

        _btnChangeModeLeft.interactable = isMulti;
		_btnChangeModeRight.interactable = !isMulti;
    }

    public void BtnLeftChangeModeClicked(GameObject obj) {
        GameManager.GetInstance().GameMode = GameMode.Single;
        RefreshModeButtons();
    }

    public void BtnRightChangeModeClicked(GameObject obj) {
        GameManager.GetInstance().GameMode = GameMode.Multiple;
        RefreshModeButtons();
    }
    /// <summary>
    /// Uses the same camera, snake and message setup as BtnSkinClicked. The difference is that the
    /// menu stays alive, the game mode and floors are left unchanged, and a buy-skin request is
    /// sent instead of opening the skin UI.
    /// </summary>
    public void BtnBuySkinClicked(GameObject obj)
    {
        GameManager.GetInstance().CurrentCameraType = CameraType.SKIN;
        // Builds the preview player snake at a fixed position with the initial ball count.
        SnakeManager.Instance.CreatePlayerSnake (new Vector3 (0, -0.2f, -1), GameManager.GetInstance().InitBallsCount, true);
        GameManager.GetInstance().isSkinUIStarted = true;
        MessageHandler.Instance.notify(Messages.HIDE_ITEM, false);
        MessageHandler.Instance.notify(Messages.TOGGLE_SNAKE_SWIPE, false);
        MessageHandler.Instance.notify(Messages.RECYCLE_ITEM);
        WindowManager.Instance.RequestBuySkin(false, GetSkinSource.Buy);
    }

    public void BtnShopClicked(GameObject obj) {
        WindowManager.Instance.ShowPurchaseUI();
    }

    /// <summary>
    /// Forces single mode and destroys the menu first. Unity carries out Destroy at the end of the
    /// frame, so the rest of this method still runs.
    /// </summary>
    public void BtnSkinClicked(GameObject obj) {
        GameManager.GetInstance().GameMode = GameMode.Single;
        Destroy(gameObject);
        // 打开界面判断摄像机跟随的状态
        GameManager.GetInstance().cameraGo = true;
        GameManager.GetInstance().InitFloors();
        GameManager.GetInstance().SetSkinScene ();
        MessageHandler.Instance.notify(Messages.START_CAMERA_ANIMATION);

        GameManager.GetInstance().CurrentCameraType = CameraType.SKIN;
        SnakeManager.Instance.CreatePlayerSnake (new Vector3 (0, -0.2f, -1), GameManager.GetInstance().InitBallsCount, true);
        GameManager.GetInstance().isSkinUIStarted = true;
        MessageHandler.Instance.notify(Messages.HIDE_ITEM, false);
        WindowManager.Instance.ShowSkinUI();
        MessageHandler.Instance.notify(Messages.TOGGLE_SNAKE_SWIPE, false);
        MessageHandler.Instance.notify(Messages.RECYCLE_ITEM);
   }

	/// <summary>
	/// The share text is chosen by IsMainLandUser, not by the UI language.
	/// </summary>
	public void BtnShareClicked(GameObject obj) {
        if (GameManager.GetInstance ().IsMainLandUser ()) {
            ShareManager.Instance.NativeShare ("只有1%的人能玩到1000分");
        } else {
            ShareManager.Instance.NativeShare ("Only 1% can get 1000 points");
        }
	}

    /// <summary>
    /// Press feedback: the button scales to 0.8 over 0.1 seconds and back to 1 on release.
    /// </summary>
    public void BtnDown(GameObject obj) {
        obj.transform.DOScale(0.8f, 0.1f);
    }

    public void BtnUp(GameObject obj) {
        obj.transform.DOScale(1, 0.1f);
    }

    /// <summary>
    /// Shows the loading indicator before either branch. The already-purchased branch hides it
    /// again right away, then shows a message in the current language.
    /// </summary>
    public void BtnRemoveAdClicked(GameObject obj) {
        WindowManager.Instance.ShowLoadingProgress ();
        if (!AdManager.GetInstance().HasRemovedAd)
        {
            Network.Instance.RequestCreateOrder(Network.CreateOrderCallback);
        }
        else
        {
            WindowManager.Instance.HideLoadingProgress();
            // 提示玩家已经购买，无法购买
            if (LocalizationManager.Instance.Language == LocalizationManager.SystemLanguage.Chinese)
                WindowManager.Instance.ShowMessageBox("你已经购买过此项目");
            else
                WindowManager.Instance.ShowMessageBox("You have purchased this product!");
        }
    }

    /// <summary>
    /// Clears the dead flag and switches to the normal camera. Until the beginner guide is done,
    /// the guide runs instead of a normal game, except in review mode. The menu is destroyed in
    /// both cases.
    /// </summary>
    public  void BtnStartClicked(GameObject obj) {
        GameManager.GetInstance().IsSnakeDead = false;
        GameManager.GetInstance().CurrentCameraType = CameraType.NORMAL;
        if (GameManager.GetInstance ().beginnerGuideManager.HasDone || GameManager.GetInstance().InReview) {
            GameManager.GetInstance().StartNormalGame();
        } else {
            GameManager.GetInstance().beginnerGuideManager.StartGuideBeginner ();
        }
        Destroy(gameObject);
    }

	public void BtnRankClicked(GameObject obj) {
        WindowManager.Instance.ShowLoadingProgress ();
        GameCenterManager.Instance.ShowRank();
	}

    /// <summary>
    /// The settings window is chosen by language: Chinese gets its own variant.
    /// </summary>
    public void BtnSettingClicked(GameObject obj) {
        if (LocalizationManager.Instance.Language == LocalizationManager.SystemLanguage.Chinese)
            WindowManager.Instance.ShowSettingsCHUI();
        else
            WindowManager.Instance.ShowSettingsUI();
    }

    /// <summary>
    /// Clicks less than a second apart extend the run, and a slower click restarts it at 1. For
    /// example, five clicks 0.5 seconds apart count 1 to 5 and show the user id on the fifth. Each
    /// further quick click shows it again.
    /// </summary>
    private void OnHiddenButtonClicked()
    {
        if (Time.realtimeSinceStartup - _lastHiddenButtonClickTime < 1f)
        {
            _hiddenButtonClickCount++;
        }
        else
        {
            _hiddenButtonClickCount = 1;
        }
        _lastHiddenButtonClickTime = Time.realtimeSinceStartup;
        if (_hiddenButtonClickCount >= 5)
        {
            WindowManager.Instance.ShowMessageBox(string.Format("User Id:{0}", GameManager.GetInstance().UserID));
        }
    }

    /// <summary>
    /// Mirrors every addListener in Start and kills the start button's infinite tween, so neither
    /// outlives the menu.
    /// </summary>
    public void OnDestroy() {
        MessageHandler.Instance.removeListener(Messages.CHALLENGE_START, OnChallengeStart);
        MessageHandler.Instance.removeListener(Messages.CHALLENGE_UPDATE, OnChallengeUpdate);
        MessageHandler.Instance.removeListener(Messages.CHALLENGE_COMPLETE, OnChallengeComplete);
        MessageHandler.Instance.removeListener(Messages.CHALLENGE_REWARD, OnChallengeReward);
        MessageHandler.Instance.removeListener(Messages.TOTAL_COIN_CHANGED, CoinUpdated);
        MessageHandler.Instance.removeListener(Messages.BUY_SKIN_COST_UPDATE, BuySkinCostUpdate);
        MessageHandler.Instance.removeListener(Messages.BEST_SCORE_CHANGED, BestScoreChanged);
        MessageHandler.Instance.removeListener(Messages.MULTI_NICK_NAME, NickNameChanged);
        _btnStart.transform.DOKill();
    }

	void Update () {
	}

    /// <summary>
    /// Reads GameManager.TotalCoin, whereas Start reads the TotalCoin value from PlayerPrefs.
    /// </summary>
    void CoinUpdated(params object[] objs) {
        _txtCoin.text = GameManager.GetInstance().TotalCoin.ToString();
    }

    /// <summary>
    /// Reapplies Start's rule for lottery-button visibility and refreshes the cost label whenever
    /// the cost message arrives.
    /// </summary>
    void BuySkinCostUpdate(params object[] objs)
    {
        if (GameManager.GetInstance().TotalCoin < GameManager.GetInstance().GetCurrentLotteryCost() && !SkinManager.Instance.HasAvaliableSkin())
        {
            // 钱不够买彩票时需要隐藏抽彩票按钮
            _btnBuySkin.gameObject.SetActive(false);
        }
        else
        {
            _btnBuySkin.gameObject.SetActive(true);
        }
        _txtSkinCost.text = GameManager.GetInstance().GetCurrentLotteryCost().ToString();
    }

    /// <summary>
    /// Rereads HighestScore from PlayerPrefs rather than from the message arguments.
    /// </summary>
    void BestScoreChanged(params object[] objs) {
        _darkHighScore.text = PlayerPrefs.GetInt("HighestScore", 0).ToString();
    }

	/// <summary>
	/// Takes the nickname from GameManager rather than from PlayerPrefs.
	/// </summary>
	void NickNameChanged(params object[] objs) {
        _txtMultiName.text = GameManager.GetInstance().NickName;
    }

    private static Network.ProcessData fd;
}
