/*
 * Rating prompt that records each time it is shown in PlayerPrefs and lets the player go rate,
 * postpone or refuse. Each choice informs CommentManager, reports a status through Network and
 * then destroys the prompt. Going to rate and refusing also set NeedToShowComment to 0, while
 * postponing leaves it unchanged so the prompt can appear again.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Scripts.UI
{
    /// <summary>
    /// 评论界面 
    /// </summary>
    public class UIComment : MonoBehaviour
    {
        public Button _btnComment;
        public Button _btnBusy;
        public Button _btnRefuse;

        // Start is called before the first frame update
        void Start()
        {
            EventTriggerListener.Get(_btnComment.gameObject).onClick += CommentBtnClicked;
            EventTriggerListener.Get(_btnBusy.gameObject).onClick += BusyBtnClicked;
            EventTriggerListener.Get(_btnRefuse.gameObject).onClick += RefuseBtnClicked;

            // The counter starts at 0 when the key is missing, so the first display stores 1.
            int commentShowTime = PlayerPrefs.GetInt("CommentShowTime", 0);
            PlayerPrefs.SetInt("CommentShowTime", commentShowTime+1);
            // The login-day value passes through ToString and int.Parse, so it must print as a
            // plain integer, or int.Parse throws.
            PlayerPrefs.SetInt("LastShowCommentDay", int.Parse(Scripts.Utils.TimeUtil.DaysToLogin().ToString()));
        }

        public void CommentBtnClicked(GameObject obj) 
        {
            // 打开商店上传评分
            CommentManager.Instance.GoToCommnet();
            // 设置不在显示评分界面
            PlayerPrefs.SetInt("NeedToShowComment", 0);
            // 上报评分事件完成
            Network.Instance.ReportComment(Network.CommentStatus.GotoComment);
            // 销毁界面
            Destroy(gameObject);
        }

        public void BusyBtnClicked(GameObject obj) 
        {
            CommentManager.Instance.NoTimeToComment();
            //上报评分过于忙碌
            Network.Instance.ReportComment(Network.CommentStatus.NoThanks);
            // 销毁界面
            Destroy(gameObject);
        }

        public void RefuseBtnClicked(GameObject obj) 
        {
            CommentManager.Instance.RefuseToComment();
            // 上报拒绝五星评价
            Network.Instance.ReportComment(Network.CommentStatus.NoComment);
            // 设置不在显示评分界面
            PlayerPrefs.SetInt("NeedToShowComment", 0);
            // 销毁界面
            Destroy(gameObject);
        }

        private void OnDestroy()
        {
        }
    }
}
