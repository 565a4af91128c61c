/*
 * Static table of base addresses, signing keys and endpoint paths for the networking code. Two
 * methods return fixed base addresses, and a third picks an IPv6 or IPv4 base from
 * Network.Instance.IsIpv6Network each time it is called. The string fields hold either relative
 * endpoint paths or full log-store addresses. The fields are mutable statics, so any code can
 * reassign them at runtime.
 */
using UnityEngine;

public class NetworkConfig
{
    public static string AdReportUrl()
    {
        return "http://roas.adservice.example/";
    }

    public static string AdConfigUrl()
    {
        return "http://203.0.113.10:8015/";
    }

    public static string ROAS_SIGN_KEY = "YOUR_ROAS_SIGN_KEY";

    public static string SIGN_KEY = "YOUR_SIGN_KEY";

    /// <summary>
    /// The relative paths have no leading slash and the base addresses end with one, so joining a
    /// base and a path gives exactly one slash between them.
    /// </summary>
    public static string TOTAL_LIST = "top_list_api/get_top_list";

    public static string PROVINCE_LIST = "top_list_api/get_province_top_list";

    public static string CITY_LIST = "top_list_api/get_city_top_list";

    public static string UPLOAD_SKIN = "user_api/upload_skin_info";

    public static string UPLOAD_ACHIEVEMENT = "user_api/upload_achieve_info";

    public static string UPLOAD_SCORE = "user_api/update_score";

    public static string REPORT_ORDER = "upload_api/order_event";

    public static string GET_CHALLENGE_REWARD = "reward_api/get_challenge_reward";

    public static string GET_AD_CONFIG = "config/get_ad_config";
	public static string GET_COMMON_CONFIG = "config/get_config";
	/// <summary>
	/// This is set by the static initializer, so GameManager.GetInstance() must already work the
	/// first time any member of this class is used. The version code is read only once, so later
	/// changes to it do not show here.
	/// </summary>
	public static string PLATFORM_CONFIG = "config_api/ios/" + GameManager.GetInstance().VersionCode;

    public static string REPORT_AD_COMPLETE = "upload_api/ad_event";
    public static string REPORT_AD_CLICK = "upload_api/ad_click_event";

    /// <summary>
    /// Unlike the fields, this is worked out on every call, so the returned base follows the
    /// current network state.
    /// </summary>
    public static string AdReleaseConfigUrl()
    {
        if (Network.Instance.IsIpv6Network) {
            return "https://api-v6.gameservice.example/";
        } else {
            return "https://api.gameservice.example/";
        }
    }

    public static string REPORT_ACTIVE_TIME = "upload_api/active_event";

    /// <summary>
    /// Holds the same path as REPORT_ORDER.
    /// </summary>
    public static string REPORT_ORDER_EVENT = "upload_api/order_event";

    public static string CREATE_ORDER = "order/create_order";

    public static string APPLE_VERIFY = "order/apple_verify";

    public static string UPLOAD_ACHIEVE_INFO = "account/upload_achieve_info";

    public static string GET_USER_INFO = "account/get_user_info";

    public static string VISITOR_LOGIN = "login/visitor_login";

    public static string UPLOAD_USER_SKIN = "account/upload_skin_info";

    public static string GET_DAILY_REWARD = "account/get_daily_reward";

    public static string GET_DAILY_REWARD_STATE = "account/daily_reward_state";

    public static string GET_SKIN = "account/get_skin";

    public static string GET_ACHIEVEMENT_CONFIG = "config/get_achievement_config";

    public static string ACHIEVE_COMPLETE = "account/achieve_complete";

    public static string GET_SMS_CODE = "login/get_sms_code";

    public static string BIND_PHONE = "account/bind_phone";

    public static string PHONE_LOGIN = "login/phone_login";

    public static string CERTIFY = "account/certify";

    public static string UPLOAD_BEST_SCORE = "account/upload_score";

    public static string UPLOAD_BEGINNER_GUIDE_DONE = "account/upload_user_guide";

    public static string UPLOAD_ONLINE_TIME = "account/upload_online_time";

    /// <summary>
    /// These are full log-store addresses rather than relative paths, and each carries its own API
    /// version query parameter.
    /// </summary>
    public static string REPORT_API_URL = "http://logs.gameservice.example/logstores/checkout_log/track?APIVersion=0.6.0";

    public static string REPORT_COMMENT_URL = "http://logs.gameservice.example/logstores/comment_log/track?APIVersion=0.6.0";

    public static string REPORT_AD_LOG_URL = "http://logs.gameservice.example/logstores/ad_log/track?APIVersion=0.6.0";

    public static string REPORT_ACHIEVEMENT_LOG_URL = "http://logs.gameservice.example/logstores/achievement_log/track?APIVersion=0.6.0";

    public static string REPORT_SKIN_LOG_URL = "http://logs.gameservice.example/logstores/skin_log/track?APIVersion=0.6.0";

    public static string REPORT_ACTION_LOG_URL = "http://logs.gameservice.example/logstores/action_log/track?APIVersion=0.6.0";
}
