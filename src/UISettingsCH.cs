/*
 * Runs the settings dialog. It has sound and music toggles saved to PlayerPrefs, account actions
 * for phone binding, real-name verification, login and logout, pages for the user protocol and
 * privacy, and a version label. Start reads the saved toggle states and the login, bind and verify
 * flags from GameManager to decide which panel, buttons and labels show. Three messages keep these
 * in step afterwards, and logout raises those same messages itself so the dialog refreshes through
 * its own listeners.
 */
using Scripts.Core.Message;
using Scripts.UI;
using UnityEngine;
using UnityEngine.UI;

public class UISettingsCH : MonoBehaviour
{
    public Toggle _toggleSound;
    public Toggle _toggleMusic;
    public Image _dialogBg;
    public Button _btnDarkClose;
    public Text _title;
    public Button _btnBindPhone;
    public Button _btnTrueName;
    public Text _txtBindPhone;

    public Button _btnUserProtocol;
    public GameObject loginPanel;
    public Button _btnLogin;
    public Button _btnUserPrivacy;
    public GameObject logoutPanel;
    public Button logoutButton;
    public Text _txtVersion;
    public Text _txtVerifyState;
    public Text _txtBindState;



    // Start is called before the first frame update
    void Start()
    {
        this._btnDarkClose.onClick.AddListener(new UnityEngine.Events.UnityAction(ClickClose));
        this._btnBindPhone.onClick.AddListener(new UnityEngine.Events.UnityAction(BindPhone));
        this._btnTrueName.onClick.AddListener(new UnityEngine.Events.UnityAction(ShowRealName));
        this._btnUserProtocol.onClick.AddListener(new UnityEngine.Events.UnityAction(ShowUIProtocol));
        this._btnUserPrivacy.onClick.AddListener(new UnityEngine.Events.UnityAction(ShowUIPrivacy));

        this._toggleSound.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<bool>(ChangeSoundState));
        this._toggleMusic.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<bool>(ChangeMusicState));

        this._btnLogin.onClick.AddListener(new UnityEngine.Events.UnityAction(Login));
        // Both buttons call Login, which opens the login window when no one is logged in and logs
        // out otherwise.
        this.logoutButton.onClick.AddListener(new UnityEngine.Events.UnityAction(Login));

        // A missing key reads as 1, so the toggle starts on.
        int soundState = PlayerPrefs.GetInt("SoundOn", 1);
        int musicState = PlayerPrefs.GetInt("MusicOn", 1);

        // Only a stored 1 turns a toggle on. The listeners are already attached, so if this
        // assignment changes a toggle's state, onValueChanged fires and ChangeSoundState or
        // ChangeMusicState applies and saves the value again.
        this._toggleSound.isOn = soundState == 1 ? true : false;
        this._toggleMusic.isOn = musicState == 1 ? true : false;


        // Each listener here has a matching removal in OnDestroy.
        MessageHandler.Instance.addListener<bool>(Messages.PHONE_LOGIN_SUCCESS, ToggleLoginSuccess);
        MessageHandler.Instance.addListener<bool>(Messages.BIND_SUCCESS, BindSuccess);
        MessageHandler.Instance.addListener<bool>(Messages.CERTIFY_SUCCESS, CertifySuccess);

        // Same panel choice as UpdateLoginState(HasLogin).
        if(GameManager.GetInstance().HasLogin)
        {
            this.loginPanel.SetActive(false);
            this.logoutPanel.SetActive(true);
        }
        else
        {
            this.loginPanel.SetActive(true);
            this.logoutPanel.SetActive(false);
        }

        UpdateBindState();
        UpdateVerifyState();

        // For example, a VersionCode of 12 shows as V12.
        this._txtVersion.text = string.Format("V{0}", GameManager.GetInstance().VersionCode);
    }

    public void OnDestroy()
    {
        MessageHandler.Instance.removeListener<bool>(Messages.PHONE_LOGIN_SUCCESS, ToggleLoginSuccess);
        MessageHandler.Instance.removeListener<bool>(Messages.BIND_SUCCESS, BindSuccess);
        MessageHandler.Instance.removeListener<bool>(Messages.CERTIFY_SUCCESS, CertifySuccess);
    }
    public void ClickRestorePurchases()
    {
        WindowManager.Instance.ShowLoadingProgress(string.Empty);
        PurchaseManager.Instance.RestoreProduct();
    }


    public void ClickClose()
    {
        GameObject.Destroy(gameObject);
    }

    public void BindPhone()
    {
        // Only an account without a bound phone opens the bind window; a bound one gets a message
        // box instead.
        if(!GameManager.GetInstance().IsBindPhone)
        {
            WindowManager.Instance.ShowBindPhone(UIBindPhone.BINDMODE.Bind);
        }
        else
        {
            WindowManager.Instance.ShowMessageBox("已绑定过手机号", true, false);
        }
    }

    public void ShowRealName()
    {
        if(!GameManager.GetInstance().IsVerified)
        {
            WindowManager.Instance.ShowRealNameUI(true);
        }
        else
        {
            WindowManager.Instance.ShowMessageBox("您已经认证过", false, false);
        }
    }

    public void ShowUIProtocol()
    {
        WindowManager.Instance.ShowUserProtocol();
    }

    public void ShowUIPrivacy()
    {
        WindowManager.Instance.ShowUserPrivacy();
    }

    public void Login()
    {
        // When someone is already logged in, this branch is the logout. It clears the login flag,
        // the saved token and the bind and verify flags, then resets the bind label.
        if (!GameManager.GetInstance().HasLogin)
        {
            WindowManager.Instance.ShowBindPhone(UIBindPhone.BINDMODE.Login);          
        }
        else
        {
            GameManager.GetInstance().HasLogin = false;

            PlayerPrefs.SetString("Token", string.Empty);
            GameManager.GetInstance().IsBindPhone = false;
            GameManager.GetInstance().IsVerified = false;
            _txtBindPhone.text = "未绑定手机号";

            // In this dialog, PHONE_LOGIN_SUCCESS with false leads to UpdateLoginState(false).
            // CERTIFY_SUCCESS and BIND_SUCCESS lead to the verify and bind refreshes, which show
            // their buttons again now that both flags are cleared.
            MessageHandler.Instance.notify<bool>(Messages.PHONE_LOGIN_SUCCESS, false);
            MessageHandler.Instance.notify(Messages.CERTIFY_SUCCESS);
            MessageHandler.Instance.notify(Messages.BIND_SUCCESS);

            WindowManager.Instance.ShowMessageBox("注销成功", false, false);
        }
        
    }

    /// <summary>
    /// The argument is the toggle's isOn value. It is passed to SetEffectOn and stored as "SoundOn":
    /// on is stored as 1, off as 0.
    /// </summary>
    public void ChangeSoundState(bool isOn)
    {
        SoundManager.GetInstance().SetEffectOn(isOn);
        PlayerPrefs.SetInt("SoundOn", isOn ? 1 : 0);
    }

    /// <summary>
    /// Same pattern as ChangeSoundState, for background music, stored under MusicOn.
    /// </summary>
    public void ChangeMusicState(bool isOn)
    {
        SoundManager.GetInstance().SetBgmOn(isOn);
        PlayerPrefs.SetInt("MusicOn", isOn ? 1 : 0);
    }

    private void ToggleLoginSuccess(params object[] objs)
    {
        // Anything other than exactly one argument is ignored. That one argument must be a bool,
        // or the cast below throws.
        if(objs == null || objs.Length !=1)
        {
            return;
        }

        bool isSuccess = (bool)objs[0];
        UpdateLoginState(isSuccess);
    }

    private void BindSuccess(params object[] objs)
    {
        // The panels are refreshed from HasLogin rather than from any message argument, together
        // with the bind widgets.
        UpdateLoginState(GameManager.GetInstance().HasLogin);
        UpdateBindState();
    }

    private void UpdateLoginState(bool loginState)
    {
        if(loginState)
        {
            this.loginPanel.SetActive(false);
            this.logoutPanel.SetActive(true);
        }
        else
        {
            this.loginPanel.SetActive(true);
            this.logoutPanel.SetActive(false);
        }
    }

    private void CertifySuccess(params object[] objs)
    {
        UpdateVerifyState();
    }

    /// <summary>
    /// A verified account hides the real-name button and shows the verified label; an unverified
    /// one does the reverse.
    /// </summary>
    private void UpdateVerifyState()
    {
        if(GameManager.GetInstance().IsVerified)
        {
            this._btnTrueName.gameObject.SetActive(false);
            this._txtVerifyState.gameObject.SetActive(true);
        }
        else
        {
            this._btnTrueName.gameObject.SetActive(true);
            this._txtVerifyState.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A bound phone hides the bind label and button and shows the bound label; an unbound one
    /// reverses all three.
    /// </summary>
    private void UpdateBindState()
    {
        if(GameManager.GetInstance().IsBindPhone)
        {
            this._txtBindPhone.gameObject.SetActive(false);
            this._btnBindPhone.gameObject.SetActive(false);
            this._txtBindState.gameObject.SetActive(true);
        }
        else
        {
            this._txtBindPhone.gameObject.SetActive(true);
            this._btnBindPhone.gameObject.SetActive(true);
            this._txtBindState.gameObject.SetActive(false);
        }
    }
}
