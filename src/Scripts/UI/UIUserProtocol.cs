/*
 * A dialog that adds a click handler to its confirm button on start and destroys its own object
 * when that button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using Scripts.Core.Message;
using Scripts.Core.Resource;
using Scripts.Core.Scene;

namespace Scripts.UI
{
    public class UIUserProtocol : MonoBehaviour
    {
        public Button _btnConfirm;
        public Text _txtContent1;
        public Text _txtContent2;

        void Start()
        {
            EventTriggerListener.Get(_btnConfirm.gameObject).onClick += ConfirmBtnClicked;
        }

        void Update()
        {
        }

        public void ConfirmBtnClicked(GameObject obj)
        {
            Destroy(gameObject);
        }
    }
}
