/*
 * Collects a phone number and a six-digit SMS code and sends them to Network, either to bind the
 * phone to the account or to log in with it, depending on the mode set by SetBindMode. SetBindMode
 * must be called before the buttons are used, because both request paths branch on the mode. The
 * get-code button starts a ten-second cooldown held in _canSendCode. The confirm button only
 * validates and forwards. The panel destroys itself when it is closed or when the matching success
 * message arrives through MessageHandler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Scripts.Core.Message;

namespace Scripts.UI
{
    public class UIBindPhone : MonoBehaviour
    {
        public Button _btnGetCode;
        public Button _btnConfirm;
        public InputField _inputPhone;
        public InputField _inputCode;
        public Button _btnClose;
        /// <summary>
        /// Defaults to 0, which is neither Bind nor Login, so until SetBindMode runs both button
        /// handlers pass validation but send no request.
        /// </summary>
        private BINDMODE _bindMode;
        public Text _txtTitle;
        public Text _txtDetail;
        public Text _txtCode;
        public Text _txtConfirm;

        public enum BINDMODE
        { 
            Bind = 1,
            Login = 2,
        }

        /// <summary>
        /// Cleared when a code is requested and set back by VerificationCountDown; a second click
        /// within those ten seconds only shows a message box.
        /// </summary>
        public bool _canSendCode = true;
        // Start is called before the first frame update
        void Start()
        {
            EventTriggerListener.Get(_btnGetCode.gameObject).onClick += GetCodeBtnClicked;
            EventTriggerListener.Get(_btnConfirm.gameObject).onClick += ConfirmBtnClicked;
            EventTriggerListener.Get(_btnClose.gameObject).onClick += CloseBtnClicked;

            // Registered here and removed in OnDestroy; either success message closes the panel,
            // whichever mode it was opened in.
            MessageHandler.Instance.addListener(Messages.BIND_SUCCESS, BindSuccess);
            MessageHandler.Instance.addListener(Messages.PHONE_LOGIN_SUCCESS, PhoneLoginSuccess);
        }

        private void OnDestroy()
        {
            MessageHandler.Instance.removeListener(Messages.BIND_SUCCESS, BindSuccess);
            MessageHandler.Instance.removeListener(Messages.PHONE_LOGIN_SUCCESS, PhoneLoginSuccess);
        }

        // Update is called once per frame
        void Update()
        {

        }
        /// <summary>
        /// 获取短信验证码按钮逻辑
        /// </summary>
        /// <param name="obj"></param>
        public void GetCodeBtnClicked(GameObject obj) 
        {
            if (!_canSendCode) 
            {
                // 冷却时间内只能获取一次验证码
                WindowManager.Instance.ShowMessageBox("请稍后重试", true, false);
                return;
            }
            long phone;
            // Accepts exactly eleven characters that parse as a long, such as an eleven-digit
            // mobile number; shorter, longer or non-numeric input returns before the cooldown
            // starts.
            if (_inputPhone.text.Length != 11 || !long.TryParse(_inputPhone.text, out phone))
            {
                WindowManager.Instance.ShowMessageBox("请输入正确的手机号", true, false);
                return;
            }
            // Set before the request so that repeated taps cannot queue extra requests while the
            // network call is in flight.
            _canSendCode = false;
            // 请求发送短信验证码
            if (_bindMode == BINDMODE.Bind)
            {
                Network.Instance.RequestSMSCode(_inputPhone.text, Network.SMSCodeType.Bind, Network.SMSCodeCallback);
            }
            else if (_bindMode == BINDMODE.Login)
            {
                Network.Instance.RequestSMSCode(_inputPhone.text, Network.SMSCodeType.Login, Network.SMSCodeCallback);
            }
            
            // Started by name; destroying the panel also stops it, and the flag goes away with the
            // component.
            StartCoroutine("VerificationCountDown");
        }
        /// <summary>
        /// 关闭绑定页面
        /// </summary>
        /// <param name="obj"></param>
        public void CloseBtnClicked(GameObject obj)
        {
            Destroy(gameObject);
        }

        public void ConfirmBtnClicked(GameObject obj)
        {
            long phone;
            if (_inputPhone.text.Length != 11 || !long.TryParse(_inputPhone.text, out phone))
            {
                WindowManager.Instance.ShowMessageBox("请输入正确的手机号", true, false);
                return;
            }

            int code;
            // The code must be six characters that parse as an int, such as "123456"; the text
            // itself, not the parsed number, is sent, so leading zeros survive.
            if (_inputCode.text.Length != 6 || !int.TryParse(_inputCode.text, out code)) 
            {
                WindowManager.Instance.ShowMessageBox("请输入正确的验证码", false, false);
                return;
            }
            // 绑定手机号
            if (_bindMode == BINDMODE.Bind)
            {
                // Results are handled in the Network callbacks; this panel only closes later, on
                // BIND_SUCCESS or PHONE_LOGIN_SUCCESS.
                Network.Instance.BindPhone(_inputPhone.text, _inputCode.text, Network.BindPhoneCallback);
            }
            else if (_bindMode == BINDMODE.Login)
            {
                Network.Instance.PhoneLogin(_inputPhone.text, _inputCode.text, Network.DealWithPhoneLogin);
            }
        }

        /// <summary>
        /// 验证码重发冷却
        /// </summary>
        /// <returns></returns>
        IEnumerator VerificationCountDown() 
        {
            
            yield return new WaitForSeconds(10f);
            _canSendCode = true;
        }

        /// <summary>
        /// 绑定成功之后关闭绑定界面
        /// </summary>
        /// <param name="objs"></param>
        void BindSuccess(params object[] objs)
        {
            Destroy(gameObject);
        }

        void PhoneLoginSuccess(params object[] objs)
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// 设置界面模式
        /// </summary>
        /// <param name="bindMode"></param>
        public void SetBindMode(BINDMODE bindMode) 
        {
            // Only the labels differ between modes; the code-button text is the same in both.
            _bindMode = bindMode;
            if(_bindMode == BINDMODE.Bind) 
            {
                _txtTitle.text = "绑定手机号";
                _txtDetail.text = "绑定手机号即可保存数据～";
                _txtCode.text = "获取验证码";
                _txtConfirm.text = "绑定";
            }
            else if (_bindMode == BINDMODE.Login) 
            {
                _txtTitle.text = "手机号登录";
                _txtDetail.text = "登陆后即可同步数据";
                _txtCode.text = "获取验证码";
                _txtConfirm.text = "登录";
            }
        }
    }
}
