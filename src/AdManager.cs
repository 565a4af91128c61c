/*
 * Runs the Google Mobile Ads plugin from one scene object, with a shared rewarded video, two
 * interstitial slots and a bottom banner. Awake registers the static instance and hooks the
 * rewarded-video handlers. Start, which runs after Awake, then asks for the first video and both
 * interstitials. Interstitials are held back by two counters: seconds added up in Update, and a
 * game count that other code moves through LastAdGameInterval. A rewarded video that closes as a
 * success resets both counters. The open and close handlers send the outcome to MessageHandler,
 * report usage to Network and request a replacement ad.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;
using Scripts.Core.Message;
using Scripts.GameLogic.Common;
using Scripts.GameLogic.Managers;
using Scripts.UI;
using Scripts.Utils;

public class AdManager : MonoBehaviour {
    /// <summary>
    /// Only stored and exposed for other code; nothing in this class reads it.
    /// </summary>
    private int _reliveTime = 0;
    public int ReliveTime {
        get { return _reliveTime; }
        set { _reliveTime = value; }
    }

    /// <summary>
    /// The plugin's app-wide rewarded-video object, taken in Init; being shared, its handlers are
    /// subscribed once rather than on every request.
    /// </summary>
    private RewardBasedVideoAd rewardVideoAds;
    private InterstitialAd interstitial1;
    private InterstitialAd interstitial2;

    /// <summary>
    /// The interstitial that ShowInterstitial last showed; the open and leave handlers report on
    /// this field, not on the event sender.
    /// </summary>
    private InterstitialAd currentInterstitial;
    /// <summary>
    /// When true, ShowInterstitial returns false and RequestBanner creates nothing; rewarded videos
    /// ignore it.
    /// </summary>
    private bool _hasRemovedAd = false;
    public bool HasRemovedAd {
        get { return _hasRemovedAd; }
        set { _hasRemovedAd = value; }
    }

    /// <summary>
    /// Minimum value LastAdGameInterval must reach before NeedShowInterstitial can pass.
    /// </summary>
    private int _gameInterval = 3;
    public int GameInterval {
        get { return _gameInterval; }
        set { _gameInterval = value; }
    }

    //上次广告播放时间
    private float _lastAdInterval = 0;

    /// <summary>
    /// Reset to 0 when a rewarded video closes as a success; otherwise it only changes through this
    /// property.
    /// </summary>
    private int _lastAdGameInterval = 0;
    public int LastAdGameInterval {
        get { return _lastAdGameInterval; }
        set { _lastAdGameInterval = value; }
    }
    #region banner

    /// <summary>
    /// Seconds compared with the Update accumulator; with the defaults an interstitial needs at
    /// least 3 games and 60 seconds.
    /// </summary>
    private float _timeInterval = 60;
    public float TimeInterval {
        get { return _timeInterval; }
        set { _timeInterval = value; }
    }
    private BannerView bannerView;
    /// <summary>
    /// When false, RequestBanner returns early, but a banner already created is left showing.
    /// </summary>
    private bool _bannerEnable = true;
    public bool BannerEnable {
        get { return _bannerEnable; }
        set { _bannerEnable = value; }
    }
    #endregion

    /// <summary>
    /// Set in Awake; GetInstance returns null until some AdManager has woken.
    /// </summary>
    private static AdManager instance = null;

	// Use this for initialization
	void Start () {
        // Awake has already run Init, so rewardVideoAds is set when RequestVideoAd uses it.
        RequestVideoAd();
        RequestInterstitial1();
        RequestInterstitial2();
    }

    /// <summary>
    /// Subscribing runs only from Awake; a second subscription on the shared instance would make
    /// every handler fire twice.
    /// </summary>
    private void Init() {
        rewardVideoAds = RewardBasedVideoAd.Instance;
        rewardVideoAds.OnAdLoaded += HandleRewardBasedVideoLoaded;
        rewardVideoAds.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        rewardVideoAds.OnAdOpening += HandleRewardBasedVideoOpened;
        rewardVideoAds.OnAdStarted += HandleRewardBasedVideoStarted;
        rewardVideoAds.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardVideoAds.OnAdClosed += HandleRewardBasedVideoClosed;
        rewardVideoAds.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
    }
	
	// Update is called once per frame
	void Update () {
        // Time.deltaTime is scaled time, so while timeScale is 0 the interval stops growing.
        _lastAdInterval += Time.deltaTime;
    }

    #region reward video ad
    //视频广告
    public void RequestVideoAd() {
        // The project holds no ad unit ids.
        rewardVideoAds.LoadAd(CreateAdRequest(), string.Empty);
    }

    /// <summary>
    /// A default request with no targeting; used for the rewarded video and the banner.
    /// </summary>
    private AdRequest CreateAdRequest() {
        return new AdRequest.Builder().Build();
    }
    /// <summary>
    /// Builds the same default request; used for the interstitials.
    /// </summary>
    private AdRequest CreateAdRequest2()
    {
        return new AdRequest.Builder().Build();
    }
    /// <summary>
    /// False until the video has loaded, and false if Init has not run.
    /// </summary>
    public bool IsRewardVideoAdsAvaliable() {
        return rewardVideoAds != null && rewardVideoAds.IsLoaded();
    }
    //播放视频广告
    public void ShowVideoAd()
    {
        // When nothing is loaded, nothing happens and no message is sent; the outcome of a shown
        // video comes later through HandleRewardBasedVideoClosed.
        if (IsRewardVideoAdsAvaliable()) {
            rewardVideoAds.Show();
        }
    }
    public static AdManager GetInstance()
    {
        return instance;
    }
    /// <summary>
    /// A second AdManager only logs an error, then still takes over the static instance and
    /// subscribes its own handlers.
    /// </summary>
    void Awake()
    {
        if (instance)
        {
            Debug.LogError("Constructor twice!!!");
        }
        instance = this;
        Init();
    }
    //视频广告成功加载
    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        MonoBehaviour.print(
            "torlatia ads:HandleRewardBasedVideoLoaded event received");
        Debug.Log("torlatia ads: HandleRewardBasedVideoLoaded");
    }
    // 视频广告加载失败
    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print(
            "torlatia ads:HandleRewardBasedVideoFailedToLoad event received with message: "
                             + args.Message);
        Debug.Log("torlatia ads: HandleRewardBasedVideoFailedToLoad");
    }

    // 视频广告播放事件
    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        MonoBehaviour.print(
            "torlatia ads:HandleRewardBasedVideoOpened event received");
        Debug.Log("torlatia ads: HandleRewardBasedVideoOpened");
    }
    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        MonoBehaviour.print(
            "torlatia ads:HandleRewardBasedVideoStarted event received");
        Debug.Log("torlatia ads: HandleRewardBasedVideoStarted");
    }
    /// <summary>
    /// Decides if the player earned the reward. For the admob adapter, a close with no earlier
    /// rewarded callback counts as failure. Any other adapter succeeds on any close.
    /// </summary>
    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        MonoBehaviour.print(
            "torlatia ads:HandleRewardBasedVideoClosed event received");
        Debug.Log("torlatia ads: HandleRewardBasedVideoClosed");
        Debug.Log("torlatia ads......:video closed:" +AdPlatformConvert.Convert(rewardVideoAds.MediationAdapterClassName()));
        // Example: an admob video closed early leaves _admobHasPlayed false, so REWARD_AD_FAIL is
        // sent and the method returns before reloading the video.
        if (AdPlatformConvert.Convert(rewardVideoAds.MediationAdapterClassName()) == "admob" && _admobHasPlayed == false) {
            MessageHandler.Instance.notify(Messages.REWARD_AD_FAIL);
            return;
        }
        // Resetting here means a watched rewarded video also pushes back the next interstitial by
        // GameInterval games and TimeInterval seconds.
        _lastAdInterval = 0;
        _lastAdGameInterval = 0;
        MessageHandler.Instance.notify(Messages.REWARD_AD_SUCCESS);
        // Skin follow-up runs only when CurrentVideoSkinId is not -1.
        if (SkinManager.Instance.CurrentVideoSkinId != -1) {
            MessageHandler.Instance.notify(Messages.WATCH_VIDEO_SKIN_SUCCESS);
            if (SkinManager.Instance.CanWatchAdsToUnlockSkin()) {
                // A new Request entry is logged for the skin source while CanWatchAdsToUnlockSkin
                // still holds.
                Network.Instance.ReportAdLog(string.Empty, Network.AdType.RewardVideo, Network.AdLogType.Request, AdSource.SKIN);
            }
        }

        #region 广告统计
        //统计监控
        if (rewardVideoAds != null) {
            Network.Instance.ReportAdEvent(Network.AdType.RewardVideo,
                                         AdPlatformConvert.Convert(rewardVideoAds.MediationAdapterClassName()));

            Network.Instance.ReportAdLog(AdPlatformConvert.Convert(rewardVideoAds.MediationAdapterClassName()), Network.AdType.RewardVideo,
                                         Network.AdLogType.Played, GameManager.GetInstance().adSource);
        }
        #endregion

        //重新请求视频广告
        GetInstance().RequestVideoAd();
        // Cleared after the reload request so the next video starts as not yet rewarded.
        _admobHasPlayed = false;
    }
    //视频广告播放结束后的奖励
    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        // Only sets the flag for the admob adapter; HandleRewardBasedVideoClosed reads it and
        // sends the actual result message.
        string type = args.Type;
        double amount = args.Amount;
        MonoBehaviour.print(
            "torlatia ads:HandleRewardBasedVideoRewarded event received for "
                        + amount.ToString() + " " + type);
        if (AdPlatformConvert.Convert(rewardVideoAds.MediationAdapterClassName()) == "admob") {
            _admobHasPlayed = true;
        }
    }

    //视频广告异常推出
    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        MonoBehaviour.print(
            "torlatia ads:HandleRewardBasedVideoLeftApplication event received");
        Debug.Log("torlatia ads......:left application:" + AdPlatformConvert.Convert(rewardVideoAds.MediationAdapterClassName()));
        // Leaving the app from a video is reported as a click on the rewarded-video platform.
        if (rewardVideoAds != null)
        {
            Network.Instance.ReportAdClickEvent(Network.AdType.RewardVideo,
                                          AdPlatformConvert.Convert(rewardVideoAds.MediationAdapterClassName()));
        }
    }
    #endregion

    #region Interstitial

    /// <summary>
    /// True only when slot 1 exists and has finished loading.
    /// </summary>
    public bool IsInterstitial1Avaliable() {
        return interstitial1 != null && interstitial1.IsLoaded();
    }

    public bool IsInterstitial2Avaliable()
    {
        return interstitial2 != null && interstitial2.IsLoaded();
    }

    // Enough rounds and enough seconds since the last rewarded video.
    public bool NeedShowInterstitial() {
        // Example with defaults: 3 games and 45 seconds gives false, 3 games and 60 seconds gives
        // true.
        return _lastAdGameInterval >= _gameInterval && _lastAdInterval >= _timeInterval;
    }

    /// <summary>
    /// Returns whether an interstitial was shown, with slot 1 preferred and slot 2 as fallback. The
    /// counters are not reset here, so they stay past the thresholds until other code lowers them
    /// or a rewarded video succeeds.
    /// </summary>
    public bool ShowInterstitial() {
        if (!NeedShowInterstitial() || HasRemovedAd) {
            return false;
        }
        if (IsInterstitial1Avaliable()) {
            currentInterstitial = interstitial1;
        }
        else if (IsInterstitial2Avaliable()) {
            currentInterstitial = interstitial2;
        }
        else {
            return false;
        }
        currentInterstitial.Show();
        return true;
    }

    // An interstitial shows once, so each request makes a new one; the one showing keeps its
    // handlers until it closes.
    public void RequestInterstitial1() {
        interstitial1 = CreateInterstitial();
    }
    public void RequestInterstitial2() {
        interstitial2 = CreateInterstitial();
    }

    /// <summary>
    /// Every new object gets the same handlers, which is why the handlers go through
    /// currentInterstitial to know which ad acted. Loading starts at once, and IsLoaded turns true
    /// only when it finishes.
    /// </summary>
    private InterstitialAd CreateInterstitial() {
        InterstitialAd interstitial = new InterstitialAd(string.Empty);
        interstitial.OnAdLoaded += HandleOnAdLoaded;
        interstitial.OnAdFailedToLoad += HandleOnAdFailedToLoad;
        interstitial.OnAdOpening += HandleOnAdOpened;
        interstitial.OnAdClosed += HandleOnAdClosed;
        interstitial.OnAdLeavingApplication += HandleOnAdLeavingApplication;
        interstitial.LoadAd(CreateAdRequest2());
        return interstitial;
    }

    public void HandleOnAdLoaded(object sender, EventArgs args) {
        MonoBehaviour.print("torlatia ads:HandleAdLoaded event received");
        Debug.Log("torlatia ads inter: HandleOnAdLoaded");
    }

    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
        MonoBehaviour.print(
            "torlatia ads:HandleFailedToReceiveAd event received with message: " + args.Message);
        Debug.Log("torlatia ads inter: HandleOnAdFailedToLoad");
    }

    /// <summary>
    /// Reports the show with the adapter's platform name when one is known, else with an empty
    /// platform, then reloads both slots.
    /// </summary>
    public void HandleOnAdOpened(object sender, EventArgs args) {
        MonoBehaviour.print("torlatia ads:HandleAdOpened event received");
        Debug.Log("ads:" + currentInterstitial);
        Debug.Log("torlatia ads......:ad open: " + AdPlatformConvert.Convert(currentInterstitial.MediationAdapterClassName()));
        #region Admob监控
        if (currentInterstitial != null && currentInterstitial.MediationAdapterClassName() != string.Empty && currentInterstitial.MediationAdapterClassName() != null) {
            Network.Instance.ReportAdEvent(Network.AdType.Interstitial, AdPlatformConvert.Convert(currentInterstitial.MediationAdapterClassName()));
            Network.Instance.ReportAdLog(AdPlatformConvert.Convert(currentInterstitial.MediationAdapterClassName()), Network.AdType.Interstitial, Network.AdLogType.Show, AdSource.NONE);
        }
        else {
            Network.Instance.ReportAdLog(string.Empty, Network.AdType.Interstitial, Network.AdLogType.Show, AdSource.NONE);
        }
        #endregion

        //显示之后重新请求
        GetInstance().RequestInterstitial1();
        // Both slots are replaced, including the one not shown, so every show starts two fresh
        // loads.
        GetInstance().RequestInterstitial2();
    }

    public void HandleOnAdClosed(object sender, EventArgs args) {
        MonoBehaviour.print("torlatia ads:HandleAdClosed event received");
        Debug.Log("torlatia ads:ad close:");
        //插页式广告关闭时暂停恢复音乐，处理broken pipe的情况
        SoundManager.GetInstance().StopBgmAudio();
        SoundManager.GetInstance().PlayBgmAudio();
        Debug.Log("torlatia ads inter: HandleOnAdClosed");
    }

    /// <summary>
    /// A tap that leaves the app is reported as a click on the platform of the interstitial last
    /// shown.
    /// </summary>
    public void HandleOnAdLeavingApplication(object sender, EventArgs args) {
        MonoBehaviour.print("torlatia ads:HandleAdLeavingApplication event received");
        Debug.Log("torlatia ads inter: HandleOnAdLeavingApplication");
        if (currentInterstitial != null)
        {
            Network.Instance.ReportAdClickEvent(Network.AdType.Interstitial,
                                          AdPlatformConvert.Convert(currentInterstitial.MediationAdapterClassName()));
        }
    }

    #endregion

    #region 聚合ad
    /// <summary>
    /// Only hides the view; RequestBanner is the one place a banner is created or destroyed.
    /// </summary>
    public void HideBanner() {
        if (bannerView != null) {
            bannerView.Hide();
        }
    }
    /// <summary>
    /// Any previous banner is destroyed first, so at most one view exists; the new one is a
    /// smart-size banner at the bottom and starts loading at once.
    /// </summary>
    public void RequestBanner() {
        if (HasRemovedAd || !BannerEnable) {
            return;
        }
        if (bannerView != null) {
            bannerView.Destroy();
        }
        bannerView = new BannerView(string.Empty, AdSize.SmartBanner, AdPosition.Bottom);
        bannerView.OnAdLoaded += HandleAdLoaded;
        bannerView.OnAdFailedToLoad += HandleAdFailedToLoad;
        bannerView.OnAdOpening += HandleAdOpened;
        bannerView.OnAdClosed += HandleAdClosed;
        bannerView.OnAdLeavingApplication += HandleAdLeftApplication;
        bannerView.LoadAd(CreateAdRequest());
    }
    //广告成功加载
    public void HandleAdLoaded(object sender, EventArgs args) {
        MonoBehaviour.print("torlatia ads:banner HandleAdLoaded event received");
        // Each successful banner load is counted as one Show log plus one event.
        if (bannerView != null) {
            //上报banner广告成功在屏幕上显示
            Network.Instance.ReportAdLog(AdPlatformConvert.Convert(bannerView.MediationAdapterClassName()), 
                                         Network.AdType.Banner, Network.AdLogType.Show, AdSource.NONE);

            //上报admob广告事件统计
            Network.Instance.ReportAdEvent(Network.AdType.Banner, AdPlatformConvert.Convert(bannerView.MediationAdapterClassName()));
        }
    }
    public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
        Debug.Log("torlatia ads:banner HandleAdFailedToLoad");
        MonoBehaviour.print("HandleFailedToReceiveAd event received with message: " + args.Message);
    }
    /// <summary>
    /// Opening a banner counts as a click in both the click event and a Clicked log entry.
    /// </summary>
    public void HandleAdOpened(object sender, EventArgs args) {
        MonoBehaviour.print("HandleAdOpened event received");
        Debug.Log("torlatia ads:banner HandleAdOpened");
        if (bannerView != null) {
            MonoBehaviour.print("torlatia ads:banner loaded" + AdPlatformConvert.Convert(bannerView.MediationAdapterClassName()));
            Network.Instance.ReportAdClickEvent(Network.AdType.Banner, AdPlatformConvert.Convert(bannerView.MediationAdapterClassName()));
            Network.Instance.ReportAdLog(AdPlatformConvert.Convert(bannerView.MediationAdapterClassName()), Network.AdType.Banner, Network.AdLogType.Clicked, AdSource.NONE);

        }
    }
    public void HandleAdClosed(object sender, EventArgs args) {
        Debug.Log("torlatia ads:banner HandleAdClosed");
        MonoBehaviour.print("HandleAdClosed event received");
    }
    /// <summary>
    /// Sends the same two click reports as HandleAdOpened, so a tap that opens the ad and then
    /// leaves the app is reported by both handlers.
    /// </summary>
    public void HandleAdLeftApplication(object sender, EventArgs args) {
        Debug.Log("torlatia ads:banner HandleAdLeftApplication");
        MonoBehaviour.print("HandleAdLeftApplication event received");
        if (bannerView != null) {
            MonoBehaviour.print("torlatia ads:banner loaded" + AdPlatformConvert.Convert(bannerView.MediationAdapterClassName()));
            Network.Instance.ReportAdClickEvent(Network.AdType.Banner, AdPlatformConvert.Convert(bannerView.MediationAdapterClassName()));
            Network.Instance.ReportAdLog(AdPlatformConvert.Convert(bannerView.MediationAdapterClassName()), Network.AdType.Banner, Network.AdLogType.Clicked, AdSource.NONE);
        }
    }
    #endregion

    /// <summary>
    /// Set by HandleRewardBasedVideoRewarded for the admob adapter; read and cleared by
    /// HandleRewardBasedVideoClosed.
    /// </summary>
    private bool _admobHasPlayed = false;
}
