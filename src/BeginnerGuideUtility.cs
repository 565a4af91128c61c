/*
 * Static helpers for the tutorial: they read, set and clear a done flag persisted in PlayerPrefs,
 * reset the running session's music, score and snake, and report step events to the server as a
 * JSON action log.
 */
using System.Collections;
using Scripts.Core.Message;
using UnityEngine;

//意在提供一些静态方法
public static class BeginnerGuideUtility
{
    //为了让新手指引显示在游戏区域,增加的Y轴偏移

    #region 常量
    public const float snakeInitY = -0.2f;

    private const string reportEventName = "BeginnerGuide";

    //服务器指示玩家是否进行过新手指引的标志
    private const string HasDonePrefsKey = "BeginnerGuide_HasDone";
    #endregion

    public static bool HasBeginnerGuideDone()
    {
        // Any stored value above 0 counts as done; a missing key reads as 0, which means not done.
        return PlayerPrefs.GetInt(HasDonePrefsKey, 0) > 0;
    }

    public static void SetBeginnerGuideHasDone()
    {
        PlayerPrefs.SetInt(HasDonePrefsKey, 1);
        // Save writes the preferences to disk at once, rather than waiting for the application to
        // quit.
        PlayerPrefs.Save();
    }

    public static void ResetBeginnerGuideState()
    {
        PlayerPrefs.SetInt(HasDonePrefsKey, 0);
        PlayerPrefs.Save();
    }

    public static void ResetBeginnerGuide()
    {
        SoundManager.GetInstance().StopBgmAudio();
        SoundManager.GetInstance().PlayBgmAudio();

        int lostScore = GameManager.score;
        GameManager.score = 0;
        // The score is zeroed first, and listeners receive the negative of the old score as the
        // change; for example, 120 points sends -120.
        MessageHandler.Instance.notify(Messages.SCORE_CHANGED, -lostScore);
        SnakeManager.Instance.GetPlayerSnake().ClearBalls();
    }

    #region report
    public static void ReportBeginnerGuideEvent(BeginnerGuideEventStep step)
    {
        Hashtable event_values = new Hashtable();

        // The payload is a single "step" entry holding the enum's integer value.
        event_values.Add("step", (int)step);

        string value = JSON.JsonEncode(event_values);

        Network.Instance.ReportActionLog(reportEventName, value);
    }
    #endregion
}
