/*
 * Opens the game's UI screens by loading prefabs through ResLoad and attaching them to the current
 * scene. Access goes through a singleton that is created on first use. Most screens are handed to
 * the scene's AddDialog under a name. The rest get their component, are configured, and are
 * parented under the scene's UIRoot. The message box and real-name dialog are limited to one at a
 * time by a field that Hide clears. The loading indicator is held in a static field, and
 * RequestBuySkin checks coins, picks a skin and shows the loader before sending a network request.
 */
using System;
using DG.Tweening;
using GameCore;
using Scripts.Core.Resource;
using Scripts.Core.Scene;
using Scripts.GameLogic.Managers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WindowManager
{
	private                     int                                 _swishCount   = 0;
	public static Scripts.UI.UILoadProgress _loadingProgress;

	public WindowManager()
	{
	}

	/// <summary>
	/// Public and mutable, so code that assigns it directly bypasses the lazy creation in Instance.
	/// </summary>
	public static WindowManager _instance = null;

	public static WindowManager Instance
	{
		get
		{
			// Created on the first read, and the same object is returned afterwards unless
			// _instance is reassigned.
			if (_instance == null)
			{
				_instance = new WindowManager();
			}

			return _instance;
		}
	}

	public void ShowStartUI()
	{
		// Every AddDialog screen loads a new prefab copy on each call, with no check for one
		// already open.
		GameObject game_object = ResLoad.Get("Prefab/UI/GameStartUI").GetGameObject();
		// The dialog name is its own string and does not always match the prefab name; here
		// "UISettings" would be registered as "SettingUI" in the method below.
		ScenesManager.Instance.CurrentScene().AddDialog(game_object, "GameStartUI");
	}

	public void ShowLotteryRuleUI()
	{
		GameObject game_object = ResLoad.Get("Prefab/UI/UILotteryRule").GetGameObject();
		ScenesManager.Instance.CurrentScene().AddDialog(game_object, "UILotteryRule");
	}

	public void ShowSettingsUI()
	{
		GameObject game_object = ResLoad.Get("Prefab/UI/UISettings").GetGameObject();
		ScenesManager.Instance.CurrentScene().AddDialog(game_object, "SettingUI");
	}

	public void ShowSettingsCHUI()
	{
		GameObject game_object = ResLoad.Get("Prefab/UI/UISettingsCH").GetGameObject();
		ScenesManager.Instance.CurrentScene().AddDialog(game_object, "SettingUICH");
	}

	/// <summary>
	/// Set while the real-name dialog is open and used to block a second copy.
	/// </summary>
	public Scripts.UI.UIRealName _realName;

	public void ShowRealNameUI(bool canClose)
	{
		// Uses Unity's bool conversion of objects, which is false for null and for a destroyed
		// object, so a dialog destroyed elsewhere lets a new one load.
		if (_realName)
		{
			return;
		}

		_realName = ResLoad.Get("Prefab/UI/UIRealName", ResideType.InGame).GetGameObject().GetComponent<Scripts.UI.UIRealName>();
		_realName.setCanClose(canClose);
		// The false argument keeps the prefab's local layout values relative to UIRoot, instead of
		// preserving its world position. The other UIRoot-parented screens use the same call.
		_realName.transform.SetParent(ScenesManager.Instance.CurrentScene().UIRoot.transform, false);
	}

	public void HideRealNameUI()
	{
		// Only drops the reference so ShowRealNameUI can open a new dialog; the GameObject itself
		// is left as it is.
		_realName = null;
	}

	public void ShowUserProtocol()
	{
		GameObject game_object = ResLoad.Get("Prefab/UI/UIUserProtocol").GetGameObject();
		ScenesManager.Instance.CurrentScene().AddDialog(game_object, "UserProtocolUI");
	}

	public void ShowUIPopupUserProtocol()
	{
		GameObject game_object = ResLoad.Get("Prefab/UI/UIPopupUserProtocol").GetGameObject();
		ScenesManager.Instance.CurrentScene().AddDialog(game_object, "PopupUserProtocolUI");
	}

	public void ShowUserPrivacy()
	{
		GameObject game_object = ResLoad.Get("Prefab/UI/UIUserPrivacy").GetGameObject();
		ScenesManager.Instance.CurrentScene().AddDialog(game_object, "UserPrivacyUI");
	}

	public void ShowGuideUI()
	{
		GameObject game_object = ResLoad.Get("Prefab/UI/GuideUI").GetGameObject();
		ScenesManager.Instance.CurrentScene().AddDialog(game_object, "GuideUI");
	}

	public void ShowPlayingUI()
	{
		GameObject game_object = ResLoad.Get("Prefab/UI/GamePlayingUI").GetGameObject();
		ScenesManager.Instance.CurrentScene().AddDialog(game_object, "GamePlayingUI");
	}

	public void ShowSplash()
	{
		GameObject game_object = ResLoad.Get("Prefab/UI/UISplashScreen").GetGameObject();
		ScenesManager.Instance.CurrentScene().AddDialog(game_object, "SplashScreenUI");
	}

	public void ShowUIRank()
	{
		GameObject game_object = ResLoad.Get("Prefab/UI/UIRank").GetGameObject();
		ScenesManager.Instance.CurrentScene().AddDialog(game_object, "UIRank");
	}

	public void ShowPurchaseUI()
	{
		GameObject game_object = ResLoad.Get("Prefab/UI/UICharge").GetGameObject();
		ScenesManager.Instance.CurrentScene().AddDialog(game_object, "UICharge");
	}

	public void ShowOverUI()
	{
		GameObject game_object = ResLoad.Get("Prefab/UI/GameOverUI").GetGameObject();
		ScenesManager.Instance.CurrentScene().AddDialog(game_object, "GameOverUI");
	}

	

	public void ShowEnterMultiName()
	{
		GameObject game_object = ResLoad.Get("Prefab/UI/UIEnterMultiName").GetGameObject();
		ScenesManager.Instance.CurrentScene().AddDialog(game_object, "MultiNameUI");
	}

	public void ShowGameRebornUI(GameRebornType mode)
	{
		// No guard here, so each call adds another reborn screen; the mode is set before the
		// screen is parented.
		var rebornUI = ResLoad.Get("Prefab/UI/GameRebornUI", ResideType.InGame).GetGameObject().GetComponent<SnakeBalls.GameRebornUI>();
		rebornUI.SetRebornType(mode);
		rebornUI.transform.SetParent(ScenesManager.Instance.CurrentScene().UIRoot.transform, false);
	}

	public void ShowGameChallengeUpdateUI()
	{
		var game_object = ResLoad.Get("Prefab/UI/GameChallengeUpdateUI").GetGameObject();
		ScenesManager.Instance.CurrentScene().AddDialog(game_object, "GameChallengeUpdateUI");
	}

	public void ShowBeginnerGuideUI()
	{
		var game_object = ResLoad.Get("Prefab/UI/UIBeginnerGuide").GetGameObject();
		ScenesManager.Instance.CurrentScene().AddDialog(game_object, "UIBeginnerGuide");
	}

	public Scripts.UI.UIMessageBox _messageBox;

	public void ShowMessageBox(string message, bool needTrans = true, bool needQuit = false)
	{
		// While a box is open, later calls return at once and their message is dropped, not
		// queued.
		if(_messageBox)
		   return;

		_messageBox = ResLoad.Get("Prefab/UI/UIMessageBox", ResideType.InGame).GetGameObject().GetComponent<Scripts.UI.UIMessageBox>();
		// The message and both flags are forwarded unchanged to the box component.
		_messageBox.SetMessage(message, needTrans, needQuit);
		_messageBox.transform.SetParent(ScenesManager.Instance.CurrentScene().UIRoot.transform, false);
	}

	public void HideMessageBox()
	{
		// Clears the reference only, matching HideRealNameUI; the box's own object is not touched
		// here.
		_messageBox = null;
	}

	public void ShowToast(string message)
	{
		// Toasts, bind-phone, comment, buy-skin and confirm screens have no guard, so repeated
		// calls stack separate instances under UIRoot.
		var toast = ResLoad.Get("Prefab/UI/UIToast", ResideType.InGame).GetGameObject().GetComponent<Scripts.UI.UIToast>();
		toast.SetMessage(message);
		toast.transform.SetParent(ScenesManager.Instance.CurrentScene().UIRoot.transform, false);
	}

	public void ShowBindPhone(Scripts.UI.UIBindPhone.BINDMODE bindMode)
	{
		var uiBindPhone = ResLoad.Get("Prefab/UI/UIBindPhone",ResideType.InGame).GetGameObject().GetComponent<Scripts.UI.UIBindPhone>();
		uiBindPhone.SetBindMode(bindMode);
		uiBindPhone.transform.SetParent(ScenesManager.Instance.CurrentScene().UIRoot.transform, false);
	}

	public void ShowCommentDialog()
	{
		var uiComment = ResLoad.Get("Prefab/UI/UIComment", ResideType.InGame).GetGameObject().GetComponent<Scripts.UI.UIComment>();
		uiComment.transform.SetParent(ScenesManager.Instance.CurrentScene().UIRoot.transform, false);
	}

	public void ShowSkinUI()
	{
		// Called before the skin screen's prefab is loaded; ShowLottery below makes the same call
		// first.
		GameManager.ResumeGame(false);
		var uiSkin = ResLoad.Get("Prefab/UI/UISkin", ResideType.InGame).GetGameObject().GetComponent<Scripts.UI.UISkin>();
		uiSkin.transform.SetParent(ScenesManager.Instance.CurrentScene().UIRoot.transform, false);
	}

	public void ShowLottery(int skinId)
	{
		GameManager.ResumeGame(false);
		var uiLottery = ResLoad.Get("Prefab/UI/UILottery", ResideType.InGame).GetGameObject().GetComponent<Scripts.UI.UILottery>();
		uiLottery.SetSkinId(skinId);
		uiLottery.transform.SetParent(ScenesManager.Instance.CurrentScene().UIRoot.transform, false);
	}

	public void RequestBuySkin(bool isFree = false, GetSkinSource source = GetSkinSource.Buy)
	{
		// The coin check is skipped when isFree is true. With 50 coins and a cost of 100, a paid
		// request stops at the confirm box, while a free one goes on.
		if (GameManager.GetInstance().TotalCoin < GameManager.GetInstance().GetCurrentLotteryCost() && !isFree)
		{
			WindowManager.Instance.ShowConfirmBox("金币不足", "完成更多的挑战来获得金币");
			return;
		}

		int random_skin = -1;
		// Uses the no-argument GetRandomSkin when exactly one current skin exists, and
		// GetRandomSkin(3) otherwise.
		if (SkinManager.Instance.GetCurrentSkins().Count == 1)
		{
			random_skin = SkinManager.Instance.GetRandomSkin();
		}
		else
		{
			random_skin = SkinManager.Instance.GetRandomSkin(3);
		}
		// Stored even when the result is -1.
		SkinManager.Instance.CurrentLotterySkin = random_skin;
		// A result of -1 ends the request with a message box, and no network call is made.
		if (random_skin == -1)
			WindowManager.Instance.ShowMessageBox("皮肤已经抽完了！", true);
		else
		{
			// The loading indicator goes up before the request and is not hidden in this method.
			WindowManager.Instance.ShowLoadingProgress(string.Empty);
			// Computed once here and captured by the callback lambda. A free draw reports 0, and a
			// paid draw reports the cost read at request time.
			int cost = isFree ? 0 : GameManager.GetInstance().GetCurrentLotteryCost();
			Network.Instance.RequestSkin(isFree, random_skin, response => Network.RequestSkinCallback(source, cost, response));
		}
		
	}

	public void ShowBuySkin()
	{
		var uiBuySkin = ResLoad.Get("Prefab/UI/UIBuySkin", ResideType.InGame).GetGameObject().GetComponent<Scripts.UI.UIBuySkin>();
		uiBuySkin.transform.SetParent(ScenesManager.Instance.CurrentScene().UIRoot.transform, false);
	}

	public void ShowConfirmBox(string title, string detail)
	{
		var uiComfirmBox = ResLoad.Get("Prefab/UI/UIConfirmBox", ResideType.InGame).GetGameObject().GetComponent<Scripts.UI.UIConfirmBox>();
		uiComfirmBox.SetTitleAndDetail(title, detail);
		uiComfirmBox.transform.SetParent(ScenesManager.Instance.CurrentScene().UIRoot.transform, false);
	}

    

	public void ShowDailyReward()
	{
		// Nothing opens when the manager reports no need, or when dailyInfos is empty.
		if (!DailyRewardManager.Instance.NeedShowDailyReward() || DailyRewardManager.Instance.dailyInfos.Count == 0)
		{
			return;
		}

		var uiDailyReward = ResLoad.Get("Prefab/UI/UIDailyReward", ResideType.InGame).GetGameObject().GetComponent<Scripts.UI.UIDailyReward>();
		uiDailyReward.transform.SetParent(ScenesManager.Instance.CurrentScene().UIRoot.transform, false);
	}

	public void ShowLoadingProgress(string msg = "")
	{
		// Unity's == overload also treats a destroyed indicator as null, so the first call or a
		// call after Hide loads a new one.
		if (_loadingProgress == null)
		{
			_loadingProgress =
				ResLoad.Get("Prefab/UI/UILoadProgress", ResideType.InGame).GetGameObject().GetComponent<Scripts.UI.UILoadProgress>();
			// The message is applied only when the indicator is newly loaded; reactivating an
			// existing one leaves its earlier text.
			_loadingProgress.SetMessage(msg);
			_loadingProgress.transform.SetParent(ScenesManager.Instance.CurrentScene().UIRoot.transform, false);
		}
		else
		{
			_loadingProgress.gameObject.SetActive(true);
		}
	}

	public void HideLoadingProgress()
	{
		// Calling this when no indicator exists, or after it has been destroyed, does nothing.
		if (_loadingProgress != null)
		{
			_loadingProgress.gameObject.SetActive(false);
			// The static field then compares equal to null under Unity's overload, so the next Show
			// loads a fresh prefab.
			UnityEngine.Object.DestroyImmediate(_loadingProgress.gameObject);
		}
	}
}
