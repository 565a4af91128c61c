/*
 * Two-button confirmation box whose text is filled by SetTitleAndDetail and whose confirm and
 * close buttons both simply destroy it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI
{
    /// <summary>
    /// 二次确认框，双按钮Box
    /// </summary>
    public class UIConfirmBox : MonoBehaviour
    {
        public Button _btnConfirm;
        public Button _btnDarkClose;
        public Text _title;
        public Text _detail;

        void Start()
        {
            EventTriggerListener.Get(_btnConfirm.gameObject).onClick += ConfirmBtnClicked;
            EventTriggerListener.Get(_btnDarkClose.gameObject).onClick += CloseBtnClicked;
        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// Confirming performs no action of its own and reports nothing back; it behaves the same
        /// as closing.
        /// </summary>
        public void ConfirmBtnClicked(GameObject obj)
        {
            Destroy(gameObject);
        }
        public void CloseBtnClicked(GameObject obj)
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Called by whoever creates the box, after instantiation; nothing else here sets these
        /// texts.
        /// </summary>
        public void SetTitleAndDetail(string title, string detail)
        {
            _title.text = title;
            _detail.text = detail;
        }
    }
}
