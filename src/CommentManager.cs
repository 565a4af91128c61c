/*
 * Decides from saved PlayerPrefs values and login-day counts whether to show a rating prompt, and
 * asks WindowManager to show it. ShowCommentDialog calls NeedToShowCommentDialog, which checks the
 * day count, the high score and a stored flag, then defers to NeedShowCommentSecondTime's
 * show-count and day rules. Instance returns the object that Awake assigns.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Scripts.Utils;

public class CommentManager : MonoBehaviour
{
    public CommentManager()
    {

    }
    
    public static CommentManager Instance
    {
        get
        {
            if (ReferenceEquals(CommentManager._instance, null))
            {
                CommentManager._instance = new CommentManager();
            }
            return CommentManager._instance;
        }
    }
    
    void Awake()
    {
        _instance = this;
    }
    
    public void GoToCommnet()
    {
    }
    
    public void NoTimeToComment()
    {
    }

    public void RefuseToComment()
    {
    }
    
    //是否需要第二次弹框
    public bool NeedShowCommentSecondTime()
    {
        int lastShowCommentDay = PlayerPrefs.GetInt("LastShowCommentDay", 0);
        // A count of 0 means the prompt has never been shown, so it is always allowed.
        if (CommentShowTime() == 0)
        {
            return true;
        }

        //玩家第二天登陆游戏后，弹出评分弹窗首次
        if (TimeUtil.DaysToLogin() == 2 && CommentShowTime() <= 1)
        {
            return true;
        }
        
        //玩家第二天登陆游戏后，按照第二次规则弹出评分弹窗首次
        if (TimeUtil.DaysToLogin()  > (lastShowCommentDay + 3))
        {
            return true;
        }
        return false;
    }
    
    public bool NeedToShowCommentDialog()
    {
        UnityEngine.Debug.Log("torlatia debug:NeedToShowCommentDialog");

        int highestScore = PlayerPrefs.GetInt("HighestScore", 0);
        int needToShowComment = PlayerPrefs.GetInt("NeedToShowComment", 1);
        // The flag defaults to 1, so the prompt stays allowed until a 0 is stored. The score must
        // exceed 400: 401 passes, 400 fails.
        if (TimeUtil.DaysToLogin() >= 1 && highestScore > 400
            && needToShowComment != 0 && NeedShowCommentSecondTime())
        {
            return true;
        }
        return false;
    }
    
    public void ShowCommentDialog()
    {
        if (NeedToShowCommentDialog()) WindowManager.Instance.ShowCommentDialog();
    }
    
    public int CommentShowTime()
    {
        // Returns 0 when the key has never been saved.
        return PlayerPrefs.GetInt("CommentShowTime", 0);
    }
    
    private static CommentManager _instance = null;
}
