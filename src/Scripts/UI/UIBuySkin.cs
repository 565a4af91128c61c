/*
 * Popup that shows the current lottery cost from GameManager and hands the purchase to
 * WindowManager.RequestBuySkin with the Buy source. It stays open after the request and closes
 * only through its dark background button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI
{
    /// <summary>
    /// 消耗K币购买皮肤的弹窗
    /// </summary>
    public class UIBuySkin : MonoBehaviour
    {
        public Button _btnLottery;
        public Button _btnDarkClose;
        public Text _txtSkinCost;

        void Start()
        {
            EventTriggerListener.Get(_btnLottery.gameObject).onClick += LotteryBtnClicked;
            EventTriggerListener.Get(_btnDarkClose.gameObject).onClick += CloseBtnClicked;
            // Read once at Start, so the label does not follow later cost changes while the popup
            // is open.
            _txtSkinCost.text = GameManager.GetInstance().GetCurrentLotteryCost().ToString();
        }



        // Update is called once per frame
        void Update()
        {

        }

        public void LotteryBtnClicked(GameObject obj) 
        {
            WindowManager.Instance.RequestBuySkin(false, GetSkinSource.Buy);   
        }

        public void CloseBtnClicked(GameObject obj) 
        {
            Destroy(this.gameObject);
        }
    }
}
