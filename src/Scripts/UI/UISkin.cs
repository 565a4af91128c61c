/*
 * Runs the skin selection screen. On start it wires the button clicks and four message listeners,
 * builds one cell per skin type under _content, hides the in-game UI, and fills the coin and cost
 * labels. After that the listeners keep the screen current: coin and cost messages rewrite their
 * labels, and a skin update rebuilds every cell. A finished reward video adds a watch for the skin
 * id held in SkinManager, then raises the skin update message itself. OnDestroy removes the same
 * four listeners, clears that id and sets the ad source back to RELIVE, undoing what Start set.
 */
using System.Collections.Generic;
using Scripts.Core.Message;
using Scripts.Core.Resource;
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI
{
    public class UISkin : MonoBehaviour
    {
        public Button _btnBack;

        public Image topBackgroundImage;

        public GameObject _content;

        public Button _btnGetSkin;

        public GameObject _playingUI;

        public GameObject _scrollRect;

        public Text _txtCoin;

        public GameObject _topBar;

        public Text _txtCost;

        public Button _btnTips;

        // Start is called before the first frame update

        private void Start()
        {
            // Clicks arrive through EventTriggerListener delegates, whose handlers take a
            // GameObject argument that none of them reads.
            EventTriggerListener.Get(_btnBack.gameObject).onClick += new EventTriggerListener.VoidDelegate(this.BackBtnClicked);
            EventTriggerListener.Get(_btnGetSkin.gameObject).onClick += new EventTriggerListener.VoidDelegate(this.BtnGetSkinClicked);

            // Each of these four registrations has a one-for-one removeListener call in OnDestroy,
            // so any message added here needs a matching removal there.
            MessageHandler.Instance.addListener(Messages.TOTAL_COIN_CHANGED, CoinChanged);
            MessageHandler.Instance.addListener(Messages.SKIN_UPDATED, SkinUpdated);
            MessageHandler.Instance.addListener(Messages.WATCH_VIDEO_SKIN_SUCCESS, WatchVideoSkinSuccess);
            MessageHandler.Instance.addListener(Messages.BUY_SKIN_COST_UPDATE, BuySkinCostUpdate);

            EventTriggerListener.Get(_btnTips.gameObject).onClick += new EventTriggerListener.VoidDelegate(this.TipsBtnClicked);

            this.InitUI();
            // The tips button, which opens the lottery rules, shows only for Chinese. Every other
            // language hides it and swaps in the English top background image.
            if (LocalizationManager.Instance.Language == LocalizationManager.SystemLanguage.Chinese)
            {
                _btnTips.gameObject.SetActive(true);
            }
            else
            {
                _btnTips.gameObject.SetActive(false);
                AssetRef.SetImage(topBackgroundImage, "Prefab/UI/Localization/en/ui_skin_top_background_en");
            }
            // Find returns null when the object is missing, so the guard skips the hide, and
            // BackBtnClicked the show.
            _playingUI = GameObject.Find("UI_Canvas/GamePlayingUI");
            if (_playingUI)
            {
                _playingUI.SetActive(false);
            }

            // Both labels are set once here and are rewritten afterwards only when
            // TOTAL_COIN_CHANGED or BUY_SKIN_COST_UPDATE arrives.
            _txtCoin.text = GameManager.GetInstance().TotalCoin.ToString();
            _txtCost.text = GameManager.GetInstance().GetCurrentLotteryCost().ToString();

            // A request is logged only when a skin can be unlocked by ads. A show is also logged
            // only if a reward video is ready at that moment. Both calls use an empty first
            // argument and the SKIN source.
            if(SkinManager.Instance.CanWatchAdsToUnlockSkin())
            {
                Network.Instance.ReportAdLog(string.Empty, Network.AdType.RewardVideo, Network.AdLogType.Request, AdSource.SKIN);
                if (AdManager.GetInstance().IsRewardVideoAdsAvaliable())
                {
                    Network.Instance.ReportAdLog(string.Empty, Network.AdType.RewardVideo, Network.AdLogType.Show, AdSource.SKIN);
                }
            }

            // Tags ads shown while this screen is open with the skin source; OnDestroy sets it
            // back to RELIVE.
            GameManager.GetInstance().adSource = AdSource.SKIN;
        }

        /// <summary>
        /// Rebuilds the list from scratch. Every UISkinCell under _content is destroyed, then one
        /// cell is loaded from Resources for each entry in SkinTypes and given that type's skins,
        /// name and name color. With three types, the content ends with exactly three cells,
        /// whatever it held before.
        /// </summary>
        private void InitUI()
        {
            List<SkinType> types = SkinManager.Instance.SkinTypes;

            UISkinCell[] cells = this._content.GetComponentsInChildren<UISkinCell>();
            for (int i = 0; i < cells.Length; ++i)
            {
                // DestroyImmediate removes the old cells at once, so they are not still present
                // beside the new ones until the end of the frame, as they would be with Destroy.
                GameObject.DestroyImmediate(cells[i].gameObject);
            }

            for (int k = 0; k < types.Count; ++k)
            {
                UISkinCell cell = GameObject.Instantiate(Resources.Load("Prefab/UI/UISkinCell", typeof(UISkinCell))) as UISkinCell;
                // SetSkinInfos runs before the cell is parented, and it creates the cell's own
                // skin nodes.
                cell.SetSkinInfos(SkinManager.Instance.GetSkinsByType(types[k].id));
                // Passing false keeps the prefab's local position and scale instead of its world
                // position, so the cell fits the content's layout.
                cell.transform.SetParent(this._content.transform, false);
                cell._title.text = types[k].name;
                cell._title.color = types[k].nameColor;
            }
        }

        // Update is called once per frame
        private void Update()
        {
           
        }

        private void OnDestroy()
        {
            // -1 clears the skin id that a UISkinNode stores when it starts a reward video.
            SkinManager.Instance.CurrentVideoSkinId = -1;

            MessageHandler.Instance.removeListener(Messages.TOTAL_COIN_CHANGED, CoinChanged);
            MessageHandler.Instance.removeListener(Messages.SKIN_UPDATED, SkinUpdated);
            MessageHandler.Instance.removeListener(Messages.WATCH_VIDEO_SKIN_SUCCESS, WatchVideoSkinSuccess);
            MessageHandler.Instance.removeListener(Messages.BUY_SKIN_COST_UPDATE, BuySkinCostUpdate);

            GameManager.GetInstance().adSource = AdSource.RELIVE;

        }

        public void TipsBtnClicked(GameObject obj)
        {
            WindowManager.Instance.ShowLotteryRuleUI();
        }

        public void BackBtnClicked(GameObject obj)
        {
            // Destroy is deferred to the end of the frame, so the rest of this method still runs
            // and _playingUI can still be read.
            GameObject.Destroy(this.gameObject);
            // The steps after the destroy put the game back into its start-screen state. The
            // playing UI is shown again only if Start found it.
            GameManager.PauseGame();
            WindowManager.Instance.ShowStartUI();
            GameManager.GetInstance().CurrentCameraType = CameraType.NORMAL;
            GameManager.GetInstance().ResetScene();
            SnakeManager.Instance.GetPlayerSnake().ClearBalls();
            if (_playingUI)
            {
                this._playingUI.SetActive(true);
            }
            MessageHandler.Instance.notify<bool>(Messages.TOGGLE_SNAKE_SWIPE, true);
        }

        public void BtnGetSkinClicked(GameObject obj)
        {
            WindowManager.Instance.RequestBuySkin(false, GetSkinSource.Buy);
        }

        private void CoinChanged(params object[] objs)
        {
            this._txtCoin.text = GameManager.GetInstance().TotalCoin.ToString();
        }

        /// <summary>
        /// A skin update rebuilds every cell rather than patching one, which also recreates all of
        /// their nodes.
        /// </summary>
        private void SkinUpdated(params object[] objs)
        {
            InitUI();
        }

        private void WatchVideoSkinSuccess(params object[] objs)
        {
            // CurrentVideoSkinId was set by the UISkinNode that started the video, and the watch
            // is credited to that id. SKIN_UPDATED then makes this screen's own SkinUpdated
            // rebuild the list.
            SkinManager.Instance.AddWatchVideoTime(SkinManager.Instance.CurrentVideoSkinId);
            MessageHandler.Instance.notify(Messages.SKIN_UPDATED);
        }

        private void BuySkinCostUpdate(params object[] objs)
        {
            this._txtCost.text = GameManager.GetInstance().GetCurrentLotteryCost().ToString();
        }
    }
}
