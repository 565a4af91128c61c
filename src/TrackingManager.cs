/*
 * Plain (non-component) singleton, created on first access, for analytics. RecordEvent forwards an
 * event id, parameter name and value to a static Java bridge method through AndroidJavaClass. The
 * other two methods keep PlayerPrefs flags so that each event type is handled only once:
 * ad-tracking types for mainland users, and a score event sent through the attribution SDK for
 * everyone else.
 */
using Scripts.Core.Message;
using UnityEngine;
using UnityEngine.SceneManagement;

    public class TrackingManager
    {
     public enum AdTrackingType
        {
            SCORE_50 = 1,
            SCORE_100,
            SCORE_200,
            SCORE_500,
        }

        public enum TenjinEventType
        {
            SCORE_50 = 1,
        }
        
        public static TrackingManager _instance = null;
        AndroidJavaObject jo;

        public static TrackingManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new TrackingManager();
                }
                return _instance;
            }
        }

        public void RecordEvent(string eventId, string paramName, string value)
        {
            // Builds a new Java class handle on every call. This works only where AndroidJavaClass
            // is available, i.e. the Android player.
            AndroidJavaClass unityBridge = new AndroidJavaClass("com.torlatia.jumpball.UnityBridge");
            unityBridge.CallStatic("trackEvent", eventId, paramName, value);
        }

        public void RecordEventOneTime(AdTrackingType type)
        {
            if (!GameManager.GetInstance().IsMainLandUser())
            {
                return;
            }
            // The key is the enum's number, e.g. "AdTrackingType_2" for SCORE_100. After the flag
            // is set, later calls for that type do nothing beyond the checks.
            if (PlayerPrefs.GetInt("AdTrackingType_" + (int)type, 0) == 0)
            {
            Debug.LogWarning("AdTrackingType_RecordEventOneTime:" + type);
                PlayerPrefs.SetInt("AdTrackingType_" + (int)type, 1);
            }
        }

        public void TenjinEvent(TenjinEventType type)
        {
            if (GameManager.GetInstance().IsMainLandUser())
            {
                return;
            }

            // Once the flag is set, later calls skip the send. The sent name and value are fixed
            // as "score" and "50" whatever type is passed.
            if (PlayerPrefs.GetInt("TenginEventType_" + (int)type, 0) == 0)
            {
                PlayerPrefs.SetInt("TenginEventType_" + (int)type, 1);

                BaseTenjin tenjin = Tenjin.getInstance(Configs.Instance.TENJIN_APP_ID);
                tenjin.SendEvent("score", "50");
            }
        }
    }
