using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI
{
    /*! \class UIChargeCell
    *  \brief 充值界面
    */
    public class UIChargeCell : MonoBehaviour
    {
        public Text _coin;
        public Text _cost;
        public Button _btnIAP;
        public Image _imgRemoveAd;
        public Image _imgCoin;
        // Start is called before the first frame update
        void Start()
        {
            EventTriggerListener.Get(_btnIAP.gameObject).onClick += IAPBtnClicked;
        }

        public void IAPBtnClicked(GameObject obj)
        {
            // Every top-up cell only shows a notice; no purchase is made.
            WindowManager.Instance.ShowMessageBox("充值功能暂未开放", true, false);
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
