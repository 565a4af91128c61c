/*
 * Provides a real-name verification form. Get Code validates name, ID and phone, requests an SMS
 * code, and blocks resending for 10 seconds. Register repeats those checks, adds a 6-digit code
 * check, and sends the verify request. A CERTIFY_SUCCESS message closes the form; its listener is
 * added in Start and removed in OnDestroy.
 */
using System.Collections;
using Scripts.Core.Message;
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI
{
  public class UIRealName : MonoBehaviour
  {
    public Button _btnGetCode;
    public Button _btnRegister;
    public Button _btnClose;
    public InputField _inputRealName;
    public InputField _inputIDCode;
    public InputField _inputCellPhone;
    public InputField _inputCode;

    public bool _canSendCode = true;
    /// <summary>
    /// When false, pressing close quits the application.
    /// </summary>
    private bool canClose = true;

    public void setCanClose(bool canClose){
      this.canClose = canClose;
    }

    void Start()
    {
      EventTriggerListener.Get(_btnGetCode.gameObject).onClick += GetCodeBtnClicked;
      EventTriggerListener.Get(_btnRegister.gameObject).onClick += RegisterBtnClicked;
      EventTriggerListener.Get(_btnClose.gameObject).onClick += CloseBtnClicked;
      MessageHandler.Instance.addListener(Messages.CERTIFY_SUCCESS, CertifySuccess);

      // Once TotalTime reaches TourTime, the close button is hidden and the form cannot be
      // dismissed.
      if (GameManager.GetInstance().TotalTime >= GameManager.GetInstance().TourTime)
      {
        _btnClose.gameObject.SetActive(false);
      }
    }

    void OnDestroy()
    {
      MessageHandler.Instance.removeListener(Messages.CERTIFY_SUCCESS, CertifySuccess);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void GetCodeBtnClicked(GameObject obj)
    {
      if (!_canSendCode)
      {
        WindowManager.Instance.ShowMessageBox("请稍后重试", true, false);
        return;
      }
      if (!CheckInput())
        return;

      // The flag is cleared before the request, and VerificationCountDown sets it back after 10
      // seconds.
      _canSendCode = false;

      Network.Instance.RequestSMSCode(_inputCellPhone.text, Network.SMSCodeType.Bind, Network.SMSCodeCallback);
      StartCoroutine("VerificationCountDown");
    }

    public void RegisterBtnClicked(GameObject obj)
    {
      if (CheckInput() && CheckVerifyCode())
      {
        Network.Instance.RequestVerify(_inputCellPhone.text, _inputCode.text, _inputRealName.text, _inputIDCode.text, Network.VerifyCallback);
      }
    }

    public void CloseBtnClicked(GameObject obj)
    {
      Destroy(gameObject);
      if (!canClose)
      {
        Application.Quit();
      }
      // The notice is shown only if certification has not already succeeded.
      if (!GameManager.GetInstance().IsCertified)
      {
        WindowManager.Instance.ShowMessageBox("您当前未实名认证，只能以游客模式进行60分钟游戏", true, false);
      }
      WindowManager.Instance.HideRealNameUI();
    }

    public bool CheckVerifyCode()
    {
      int temp;
      // The code must be exactly six characters that parse as an int, e.g. 12345 fails on length.
      if (_inputCode.text.Length != 6 || !int.TryParse(_inputCode.text, out temp))
      {
        WindowManager.Instance.ShowMessageBox("请输入正确的验证码", false, false);
        return false;
      }
      return true;
    }

    IEnumerator VerificationCountDown()
    {
      yield return new WaitForSeconds(10.0f);
      _canSendCode = true;
    }

    public bool CheckInput()
    {
      // Checks run in order and stop at the first failure, showing its message. The name must be
      // non-empty and the ID exactly 18 characters of any kind.
      if (_inputRealName.text == null || _inputRealName.text == string.Empty)
      {
        WindowManager.Instance.ShowMessageBox("请输入有效的名字", false, false);
        return false;
      }
      else if (_inputIDCode.text == null || _inputIDCode.text == string.Empty || _inputIDCode.text.Length != 18)
      {
        WindowManager.Instance.ShowMessageBox("请输入有效的身份证号", false, false);
        return false;
      }
      long temp;
      // Parsed as long because 11 digits can exceed int's 2147483647, e.g. 13800000000.
      if (_inputCellPhone.text.Length != 11 || !long.TryParse(_inputCellPhone.text, out temp))
      {
        WindowManager.Instance.ShowMessageBox("请输入正确的手机号", true, false);
        return false;
      }
      return true;
    }

    private void CertifySuccess(params object[] objs)
    {
      Destroy(gameObject);
    }
  }
}
