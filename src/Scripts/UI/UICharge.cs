using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI
{
    /*! \class UICharge
    *  \brief 充值界面
    */
    public class UICharge : MonoBehaviour
    {
        public GameObject _content;
        public Button _btnClose;
        public Text _tips;

        void Start()
        {
            EventTriggerListener.Get(_btnClose.gameObject).onClick += CloseBtnClicked;
        }


        void Update()
        {

        }
        /*! \fn public void CloseBtnClicked(GameObject obj)
            *  \brief 关闭此界面按钮事件
            * \param obj GameObject
            */
        public void CloseBtnClicked(GameObject obj)
        {
            // DestroyImmediate removes the screen at once rather than at the end of the frame.
            DestroyImmediate(gameObject);
        }
    }
}
