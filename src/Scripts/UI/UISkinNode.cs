/*
 * Draws one skin tile and handles taps on it. The borders, video counter, video icon and new badge
 * all come from SkinManager; UpdateSkinInfoNode reads them on Start and again on every
 * SKIN_CHANGED message. Tapping an owned skin selects it and broadcasts SKIN_CHANGED so the tiles
 * redraw, then raises SHOW_SKIN a second later. Tapping a locked skin starts a reward video and
 * stores the skin id for UISkin to credit, or opens the buy-skin window when no videos are needed.
 */
using System.Collections;
using System.Collections.Generic;
using Scripts.Core.Message;
using Scripts.Core.Resource;
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI
{
    public class UISkinNode : MonoBehaviour
    {
        public Button _btnSkin;

        public int _skinId;

        public Image _skinBoarder;
        public Image _skinLockBoarder;
        public Image _skinBoarderDisable;

        public Image _newIcon;

        public Image _snakeImage;

        public Text _videoTime;

        public Image _imgVideo;

        // Start is called before the first frame update
        void Start()
        {
            // Listeners are cleared first, so a button set up in the prefab calls only
            // SkinBtnClicked.
            Button skinButton = _btnSkin.GetComponent<Button>(); 
            skinButton.onClick.RemoveAllListeners();
            skinButton.onClick.AddListener(()=>
            {
                SkinBtnClicked();
            });

            // Registered before InitUI, so the tile draws once now and again on every later
            // SKIN_CHANGED.
            MessageHandler.Instance.addListener<int>(Messages.SKIN_CHANGED, UpdateSkinInfoNode);
            InitUI();
        }

        // Update is called once per frame
        void Update()
        {
        }

        private void InitUI()
        {
            UpdateSkinInfoNode();
        }

        public void SkinBtnClicked()
        {
            if(SkinManager.Instance.HasThisSkin(_skinId))
            {
                // SWITCH_SKIN goes out before the selection changes. SKIN_CHANGED goes out after,
                // carrying the new id, so listeners read the new selection.
                MessageHandler.Instance.notify(Messages.SWITCH_SKIN);
                SkinManager.Instance.SelectedSkinId = _skinId;
                MessageHandler.Instance.notify<int>(Messages.SKIN_CHANGED, _skinId);
                // The coroutine is started by name, so renaming DelayLaunchSnake means changing
                // this string. StopAllCoroutines in OnDestroy cancels it if the tile is destroyed
                // within the second.
                StartCoroutine("DelayLaunchSnake");
            }
            else
            {
                // A locked skin with a count above 0 is unlocked by watching videos. A count of 0
                // or less opens the buy-skin window instead.
                int needWatchVideoTime = SkinManager.Instance.GetNeedWatchVideoTime(_skinId);
                
                if(needWatchVideoTime > 0 )
                {
                    if(AdManager.GetInstance().IsRewardVideoAdsAvaliable() )
                    {
                        AdManager.GetInstance().ShowVideoAd();
                        // The stored id is what UISkin's WatchVideoSkinSuccess credits the watch
                        // to.
                        SkinManager.Instance.CurrentVideoSkinId = this._skinId;
                    }
                    else
                    {
                        WindowManager.Instance.ShowMessageBox("视频广告没有准备好", true, false);
                    }
                    // The click is logged whether or not a video was ready.
                    Network.Instance.ReportAdLog(string.Empty, Network.AdType.RewardVideo, Network.AdLogType.Clicked, AdSource.SKIN);
                }
                else
                {
                    WindowManager.Instance.ShowBuySkin();
                }
            }
        }

        private void OnDestroy()
        {
            StopAllCoroutines();
            // Destroying a tile also turns camera follow on and speed-up off in the shared
            // managers.
            GameManager.GetInstance().IsCameraNeedFollow = true;
            SkinManager.Instance.IsSpeedUp = false;
            MessageHandler.Instance.removeListener(Messages.SKIN_CHANGED, UpdateSkinInfoNode);
        }

        private IEnumerator DelayLaunchSnake()
        {
            yield return new WaitForSeconds(1);
            MessageHandler.Instance.notify(Messages.SHOW_SKIN);
        }


        public void UpdateSkinInfoNode(params object[] objs)
        {
            // The three borders never overlap. A locked skin shows only the lock border, an owned
            // and selected skin the normal border, and an owned but unselected skin the disabled
            // border.
            bool hasThisSkin = SkinManager.Instance.HasThisSkin(this._skinId);
            bool isSelected = SkinManager.Instance.IsSkinSecleted(this._skinId);

            _skinLockBoarder.gameObject.SetActive(!hasThisSkin);
            _skinBoarder.gameObject.SetActive(hasThisSkin && isSelected);
            _skinBoarderDisable.gameObject.SetActive(hasThisSkin && !isSelected);

            // For example, skin id 5 loads Prefab/SkinSmall/skin_s_5.
            AssetRef.SetImage(_snakeImage, string.Format("Prefab/SkinSmall/skin_s_{0}", this._skinId));
            
            int needWatchVideoTime  = SkinManager.Instance.GetNeedWatchVideoTime(this._skinId);
            // The counter and video icon show only while the skin is locked and needs more than 0
            // videos; a count of 3 shows "3".
            if(needWatchVideoTime > 0 && !SkinManager.Instance.HasThisSkin(this._skinId))
            {
                this._videoTime.gameObject.SetActive(true);
                this._videoTime.text = needWatchVideoTime.ToString();
                this._imgVideo.gameObject.SetActive(true);
            }
            else
            {
                this._videoTime.gameObject.SetActive(false);
                this._imgVideo.gameObject.SetActive(false);
            }

            // The badge needs both IsNewSkin and ownership, so a new skin that is still locked
            // shows no badge.
            if (SkinManager.Instance.IsNewSkin(this._skinId) && SkinManager.Instance.HasThisSkin(this._skinId))
            {
                this._newIcon.gameObject.SetActive(true);
            }
            else
            {
                this._newIcon.gameObject.SetActive(false);
            }
        }
    }
}
