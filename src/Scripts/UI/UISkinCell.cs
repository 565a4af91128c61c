/*
 * Shows one skin type as a titled row. SetSkinInfos records the type id and skin count, writes the
 * count label and adds one UISkinNode per skin under _content. After that, each SKIN_CHANGED
 * message rewrites the label as the type's active value over the total; for example, 2 with eight
 * skins gives "2/8".
 */
using System.Collections.Generic;
using Scripts.Core.Message;
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI
{
    public class UISkinCell : MonoBehaviour
    {
        public GameObject _content;
        public Text _title;
        public Text _txtSkinCount;

        private int _skinCount = 0;
        private int _typeID = 0;
        private readonly int SKIN_NODE_IN_ROW = 4;

        // Start is called before the first frame update
        void Start()
        {
            MessageHandler.Instance.addListener<int>(Messages.SKIN_CHANGED, SkinChanged);
        }

        // Update is called once per frame
        void Update()
        {
        }

        private void OnDestroy()
        {
            MessageHandler.Instance.removeListener<int>(Messages.SKIN_CHANGED, SkinChanged);
        }


        private void SkinChanged(params object[] objs)
        {
            RefreshUI();
        }

        private void RefreshUI()
        {
            _txtSkinCount.text = SkinManager.Instance.GetActiveSkinByType(_typeID) + "/" + _skinCount;
        }

        public void SetSkinInfos(List<Skin> skins)
        {
            // An empty list returns before anything is set, leaving the type id and count at 0, no
            // nodes and an unwritten label.
            if (skins.Count == 0)
                return;

            this._typeID = skins[0].typeid;
            this._skinCount = skins.Count;

            // RefreshUI runs here because UISkin calls this right after Instantiate, before this
            // cell's Start has registered for SKIN_CHANGED.
            RefreshUI();

           
            this._skinCount = skins.Count;

       

            for (int i = 0; i < skins.Count; ++i)
            {
                UISkinNode skinNode = GameObject.Instantiate(Resources.Load("Prefab/UI/UISkinNode", typeof(UISkinNode))) as UISkinNode;
                skinNode.transform.SetParent(this._content.transform, false);
                // Only the id is set here; each node reads its look from SkinManager in its own
                // Start.
                skinNode._skinId = skins[i].id;
            }
        }
    }
}
