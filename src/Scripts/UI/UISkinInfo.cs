/*
 * Runs a skin info dialog with close and lottery buttons. Close destroys the dialog. The lottery
 * button loads the UITomas prefab, adds it to the current scene as a dialog named "tomas", then
 * destroys this one. SetSkinInfo picks the title image by the skin's type id.
 */
using UnityEngine;
using UnityEngine.UI;

using Scripts.Core.Resource;
using Scripts.Core.Scene;

namespace Scripts.UI
{
    public class UISkinInfo : MonoBehaviour
    {
        public Image _ball;
        public Text _tips;
        public Text _unLockTips;
        public Button _btnClose;
        public Image _title;

        public Button _btnUnlock;
        public Button _lottery;

        // Start is called before the first frame update
        void Start()
        {
            EventTriggerListener.Get(_btnClose.gameObject).onClick += new EventTriggerListener.VoidDelegate(this.CloseBtnClicked);
            EventTriggerListener.Get(_lottery.gameObject).onClick += new EventTriggerListener.VoidDelegate(this.LotteryBtnClicked);
        }

        // Update is called once per frame
        void Update()
        {
        }

        public void LotteryBtnClicked(GameObject obj)
        {
            GameObject goPrefab = ResLoad.Get("prefab/UI/UITomas", ResideType.None, 0).GetGameObject();
            ScenesManager.Instance.CurrentScene().AddDialog(goPrefab, "tomas");
            GameObject.DestroyImmediate(this.gameObject);
        }

        public void CloseBtnClicked(GameObject obj)
        {
            GameObject.DestroyImmediate(this.gameObject);
        }

        public void SetSkinInfo(Skin skin)
        {
            // A typeid of 3 gives the path Prefab/Items/skin_info_3, so each type id passed in
            // needs its own image at that path.
            AssetRef.SetImage(this._title.GetComponent<Image>(), string.Format("Prefab/Items/skin_info_{0}", skin.typeid));
        }
    }
}
