/*
 * A nickname dialog. Confirm rejects empty input and names longer than MAX_NAME_LENGTH with a
 * message box, and the dialog stays open. A valid name is stored on GameManager, saved to
 * PlayerPrefs under "NickName", broadcast with MULTI_NICK_NAME, and the dialog destroys itself.
 * Close destroys it without saving anything.
 */
using DG.Tweening;
using PayUnify;
using Scripts.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Scripts.Core.Message;
using Scripts.Core.Resource;
using com.talnotia;
using Scripts.GameLogic.Managers;
using TalnotiaSDK.Statistic;

namespace Scripts.UI
{
    public class UIEnterMultiName : MonoBehaviour
    {
        public Button _btnConfirm;

        public Button _btnClose;

        public InputField _inputNickName;

        /// <summary>
        /// The limit is compared with string.Length, which counts UTF-16 code units rather than
        /// visible characters.
        /// </summary>
        private int MAX_NAME_LENGTH = 12;

        private void Start()
        {
            EventTriggerListener.Get(_btnConfirm.gameObject).onClick += ConfirmBtnClicked;
            EventTriggerListener.Get(_btnClose.gameObject).onClick += CloseBtnClicked;
        }

        private void Update()
        {

        }
        /// <summary>
        /// 确认按钮回调
        /// </summary>
        /// <param name="obj"></param>
        public void ConfirmBtnClicked(GameObject obj)
        {
            //玩家输入为空提示，不让其退出界面
            if (_inputNickName.text == string.Empty)
            {
                WindowManager.Instance.ShowMessageBox("请输入名字", true);
                return;
            }
            //名字长度限制
            if (_inputNickName.text.Length > MAX_NAME_LENGTH)
            {
                WindowManager.Instance.ShowMessageBox("名字长度过长", true);
                return;
            }

            // 设置新修改的昵称
            GameManager.GetInstance().NickName = _inputNickName.text;

            // The name is saved and the message sent only after GameManager is updated, so
            // MULTI_NICK_NAME listeners can read the new name from GameManager.
            PlayerPrefs.SetString("NickName", GameManager.GetInstance().NickName);
            MessageHandler.Instance.notify(Messages.MULTI_NICK_NAME);

            Destroy(gameObject);
        }

        /// <summary>
        /// 关闭按钮回调
        /// </summary>
        /// <param name="obj"></param>
        public void CloseBtnClicked(GameObject obj)
        {
            Destroy(gameObject);
        }
    }
}
