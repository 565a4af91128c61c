/*
 * Connects the game to its backend: a lazily created singleton builds HTTP requests from
 * GameManager and DeviceManager state and sends them with UnityHTTP, while static handlers apply
 * the decoded JSON replies to game managers and UI. Most calls fill a WWWForm, sign
 * "POST&path&query" through NetWorkUtil.GetSign, append the signature and pass the request to
 * RequestCallback, which decodes the reply into a Hashtable for an optional ProcessData handler.
 * Log reports instead append unsigned query parameters to fixed URLs and ignore the reply. Each
 * instance method that builds a request returns silently when the device reports no connectivity.
 * Login handlers end in DealWithInfo, which stores the session and chains further requests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Scripts.Core.Message;
using Scripts.Utils;
using Scripts.GameLogic.Managers;
using UnityHTTP;
using System.Net;
using System.Net.Sockets;

/// <summary>
/// The only instance field is IsIpv6Network. Every request reads app, device, session and version
/// values from GameManager and DeviceManager at the moment it is built, so those must be set before
/// a request method is called.
/// </summary>
public class Network
{
    /// <summary>
    /// Written only by CheckIpv6. It stays false until that method runs, and it is reset to false
    /// whenever resolution fails.
    /// </summary>
    public bool IsIpv6Network = false;
    /// <summary>
    /// Callback type for RequestCallback. It receives the top-level JSON object of a reply, already
    /// decoded into a Hashtable, whose keys such as code, message and data are read by the static
    /// handlers below.
    /// </summary>
    public delegate void ProcessData(Hashtable response);

    /// <summary>
    /// Callback type for RequestCallbackStatic, which hands over the raw response body without JSON
    /// decoding, as used when fetching the user agreement text.
    /// </summary>
    public delegate void ProcessDataString(string responseText);

    /// <summary>
    /// Sent as the integer ad_type in ad reports, so the server receives the explicit numbers
    /// rather than the member names; renumbering a member changes the reported data.
    /// </summary>
    public enum AdType
    {
        RewardVideo = 1,
        Interstitial = 2,
        Banner = 3
    }

    /// <summary>
    /// Sent as the integer log_type by ReportAdLog.
    /// </summary>
    public enum AdLogType
    {
        Request = 1,
        Show = 2,
        Clicked = 3,
        Played = 4
    }

    /// <summary>
    /// Sent as the integer comment_status by ReportComment.
    /// </summary>
    public enum CommentStatus
    {
        GotoComment = 1,
        NoThanks = 2,
        NoComment = 3,
    }

    /// <summary>
    /// Sent as the integer type field of RequestSMSCode.
    /// </summary>
    public enum SMSCodeType
    {
        Bind = 1,
        Login = 2,
        RealName = 3
    }

    private static Network _instance = null;

    /// <summary>
    /// Private, so Instance is the only way to obtain an object of this class.
    /// </summary>
    private Network()
    {
    }

    /// <summary>
    /// Creates the single instance on first access and returns that same object on later accesses;
    /// there is no locking around the null check.
    /// </summary>
    public static Network Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new Network();
            }

            return _instance;
        }
    }

    /// <summary>  
    /// Base64 encoding the string  
    /// </summary>  
    public string Base64Encode(string message)
    {
        // Example: "abc" becomes the UTF-8 bytes 61 62 63 and then "YWJj". Non-ASCII text turns
        // into several bytes per character first, so the output length follows the byte count
        // rather than the character count.
        byte[] bytes = Encoding.GetEncoding("utf-8").GetBytes(message);
        return Convert.ToBase64String(bytes);
    }

    public bool HasNetworkConnected()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    public void GetUserInfo(ProcessData callback)
    {
    }

    /// <summary>
    /// Builds a string of length characters, each drawn uniformly from custom plus, when useLow is
    /// true, the 26 lowercase letters. Example: custom "AB", useLow false and length 3 give
    /// something like "BAB".
    /// </summary>
    public static string GetRandomString(int length, bool useLow, string custom)
    {
        // Seeds System.Random from four cryptographically random bytes, so calls in quick
        // succession get unrelated seeds rather than clock-based ones; the characters themselves
        // still come from System.Random.
        var rng = new RNGCryptoServiceProvider();
        var buffer = new byte[4];
        rng.GetBytes(buffer);
        var random = new System.Random(BitConverter.ToInt32(buffer, 0));

        // Starts as null, so a length of zero or less returns null rather than an empty string.
        string s = null;

        // A null custom with useLow true still works, because string concatenation treats null as
        // empty. With useLow false and a positive length, a null catalogue makes Length throw and
        // an empty one makes Substring throw.
        string catalogue = custom;
        if (useLow == true) catalogue += "abcdefghijklmnopqrstuvwxyz";

        for (int i = 0; i < length; i++)
            s += catalogue.Substring(random.Next(0, catalogue.Length), 1);

        return s;
    }

    /// <summary>
    /// 广告点击事件上报
    /// </summary>
    public void ReportAdClickEvent(AdType adType, string adPlatform)
    {
        // This checks only the device reachability flag. When it fails, the method returns without
        // sending anything and without telling the caller.
        if (HasNetworkConnected() == false)
        {
            return;
        }

        // Every signed form in this class adds its fields in alphabetical key order. The signed
        // string below is taken from form.data, whose order follows these AddField calls, so
        // adding or moving a field changes what gets signed.
        WWWForm form = new WWWForm();
        form.AddField("ad_platform", adPlatform);
        form.AddField("ad_type", (int) adType);
        form.AddField("app_id", GameManager.GetInstance().AppId);
        form.AddField("device_id", DeviceManager.Instance.DeviceId);
        form.AddField("market", GameManager.GetInstance().Market);
        form.AddField("platform", GameManager.GetInstance().Platform);
        form.AddField("version", GameManager.GetInstance().VersionCode);

        // form.data holds the URL-encoded body, such as "ad_platform=x&ad_type=1&app_id=...".
        // Unescaping it means the signature covers the plain values, so a value containing & or =
        // is signed exactly as typed.
        string qs = WWW.UnEscapeURL(Encoding.Default.GetString(form.data));
        // The signed input is "POST&" + endpoint path + "&" + query string. Ad and report
        // endpoints use ROAS_SIGN_KEY with the AdReportUrl host, while account and game endpoints
        // use SIGN_KEY with AdReleaseConfigUrl.
        string signature = NetWorkUtil.GetSign("POST" + "&" + NetworkConfig.REPORT_AD_CLICK + "&" + qs,
            NetworkConfig.ROAS_SIGN_KEY);
        // Added only after signing, so the signature is not part of its own input.
        form.AddField("signature", signature);

        Request theRequest = new Request("post", NetworkConfig.AdReportUrl() + NetworkConfig.REPORT_AD_CLICK, form);

        // No handler is passed, so RequestCallback decodes the reply and then discards it.
        RequestCallback(theRequest); // Make a request
    }

    /// <summary>  
    /// 广告完成事件上报
    /// </summary>  
    public void ReportAdEvent(AdType adType, string adPlatform)
    {
        Debug.Log("torlatia ads:ReportAdEvent");
        if (HasNetworkConnected() == false)
        {
            return;
        }

        // Builds the same fields as ReportAdClickEvent; only the endpoint path differs.
        WWWForm form = new WWWForm();
        form.AddField("ad_platform", adPlatform);
        form.AddField("ad_type", (int) adType);
        form.AddField("app_id", GameManager.GetInstance().AppId);
        form.AddField("device_id", DeviceManager.Instance.DeviceId);
        form.AddField("market", GameManager.GetInstance().Market);
        form.AddField("platform", GameManager.GetInstance().Platform);
        form.AddField("version", GameManager.GetInstance().VersionCode);


        string qs = WWW.UnEscapeURL(Encoding.Default.GetString(form.data));
        // The endpoint path appears both here in the signed string and in the request URL below,
        // so a change must be made in both places to keep them matching.
        string signature = NetWorkUtil.GetSign("POST" + "&" + NetworkConfig.REPORT_AD_COMPLETE + "&" + qs,
            NetworkConfig.ROAS_SIGN_KEY);
        form.AddField("signature", signature);

        Request theRequest = new Request("post", NetworkConfig.AdReportUrl() + NetworkConfig.REPORT_AD_COMPLETE, form);

        RequestCallback(theRequest); // Make a request
    }


    public void ReportGameTime()
    {
        if (HasNetworkConnected() == false)
        {
            return;
        }

        WWWForm form = new WWWForm();
        form.AddField("app_id", GameManager.GetInstance().AppId);
        // BeginTime and EndTime are read from GameManager as they stand at call time; this method
        // does not reset them.
        form.AddField("begin_time", GameManager.GetInstance().BeginTime);
        form.AddField("device_id", DeviceManager.Instance.DeviceId);
        form.AddField("end_time", GameManager.GetInstance().EndTime);
        form.AddField("market", GameManager.GetInstance().Market);
        form.AddField("platform", GameManager.GetInstance().Platform);
        form.AddField("version", GameManager.GetInstance().VersionCode);

        string qs = WWW.UnEscapeURL(Encoding.Default.GetString(form.data));
        string signature = NetWorkUtil.GetSign("POST" + "&" + NetworkConfig.REPORT_ACTIVE_TIME + "&" + qs,
            NetworkConfig.ROAS_SIGN_KEY);
        form.AddField("signature", signature);

        Request theRequest = new Request("post", NetworkConfig.AdReportUrl() + NetworkConfig.REPORT_ACTIVE_TIME, form);

        RequestCallback(theRequest); // Make a request
    }

    /// <summary>  
    /// send request  
    /// </summary>  
    public void RequestCreateOrder(ProcessData callback = null)
    {
        if (HasNetworkConnected() == false)
        {
            return;
        }

        WWWForm form = new WWWForm();
        form.AddField("app_id", GameManager.GetInstance().AppId);
        form.AddField("device_id", DeviceManager.Instance.DeviceId);
        // goods_id and pay_platform are fixed at 1 for every order created here.
        form.AddField("goods_id", 1);
        form.AddField("market", GameManager.GetInstance().Market);
        form.AddField("pay_platform", 1);
        form.AddField("platform", GameManager.GetInstance().Platform);
        form.AddField("version", GameManager.GetInstance().VersionCode);

        string qs = WWW.UnEscapeURL(Encoding.Default.GetString(form.data));
        string signature = NetWorkUtil.GetSign("POST" + "&" + NetworkConfig.CREATE_ORDER + "&" + qs,
            NetworkConfig.SIGN_KEY);
        form.AddField("signature", signature);

        Request theRequest = new Request("post", NetworkConfig.AdReleaseConfigUrl() + NetworkConfig.CREATE_ORDER, form);

        // Unlike the report methods, this forwards the caller's optional handler to
        // RequestCallback, so the caller receives the decoded reply.
        RequestCallback(theRequest, callback); // Make a request
    }

    /// <summary>  
    /// send request  
    /// </summary>  
    public void RequestNoCallback(Request someRequest)
    {
        // Sends the request and ignores the reply entirely, with no JSON decoding and no logging;
        // the query-string report methods use this.
        someRequest.Send(delegate(Request request) //Handle the result in an anonymous function
        {
           
        });
    }

    /// <summary>
    /// Static, so it can be called from static handlers without going through Instance;
    /// DealWithCommonConfigs uses it to fetch the agreement text.
    /// </summary>
    public static void RequestCallbackStatic(Request someRequest, ProcessDataString callback = null)
    {
        someRequest.Send(delegate(Request request) //Handle the result in an anonymous function
        {
            bool success = false;
            try
            { 
                if (callback != null)
                {
                    // Passes the raw response body on unparsed. A null callback means the reply is
                    // dropped.
                    callback(request.response.Text);
                }
            }
            catch (Exception ex)
            {
                // Any exception thrown inside the callback is caught here and only logged, so it
                // does not propagate out of this delegate.
                Debug.LogWarning(ex.StackTrace);
                Debug.LogWarning("parse fail!");
            }
        });
    }

    /// <summary>
    /// Central reply path for signed requests and config GETs. It waits for the response, decodes
    /// the body as JSON into a Hashtable, and calls the handler only when decoding succeeded.
    /// </summary>
    public void RequestCallback(Request someRequest, ProcessData callback = null)
    {
        someRequest.Send(delegate(Request request) //Handle the result in an anonymous function
        {
            Debug.LogWarning("torlatia network RequestCallback1");
            bool success = false;
            // An empty body ends processing silently and the handler is not called, so callers get
            // no failure signal for it.
            if (request.response.Text == string.Empty)
            {
                return;
            }
            
            Debug.LogWarning("torlatia network RequestCallback2");
            // JSON.JsonDecode reports success through the ref flag. The cast assumes the top-level
            // JSON value is an object.
            Hashtable hash = (Hashtable) JSON.JsonDecode(request.response.Text, ref success);
            string message = hash != null ? (string) hash["message"] : null;
            // On a parse failure the handler is skipped and only a warning is logged.
            if (!success)
            {
                Debug.LogWarning("Could not parse JSON response!");
                return;
            }

            // The report and upload methods pass no handler, so their decoded replies end here.
            if (callback != null)
            {
                callback(hash);
            }
        });
    }

    /// <summary>
    /// Expects a reply with a data object. Each key is applied only when present, so absent keys
    /// leave the earlier GameManager values untouched.
    /// </summary>
    public static void DealWithCommonConfigs(Hashtable response)
    {
        Hashtable data = (Hashtable)response["data"];

        // Both data.game and its star_min_value key must exist before the value is parsed as an
        // integer through its text form.
        if (data.Contains("game") && ((Hashtable) data["game"]).Contains("star_min_value"))
        {
            int startFuryValue = int.Parse(((Hashtable) data["game"])["star_min_value"].ToString());
            GameManager.GetInstance().startFuryValueMin = startFuryValue;
        }

        // The agreement is fetched from a URL supplied by the server, using a plain GET with no
        // signature. DealWithUserAgreement stores its body when it arrives, which is after this
        // method has returned.
        if (data.Contains("user_agreement"))
        {
            string agreementUrl = data["user_agreement"].ToString();
            Request theRequest = new Request("get", agreementUrl);
            Network.RequestCallbackStatic(theRequest, DealWithUserAgreement);
        }
    }

    /// <summary>
    /// Stores the body exactly as received, with no parsing or trimming.
    /// </summary>
    public static void DealWithUserAgreement(string agreement)
    {
        GameManager.GetInstance().UserAgreement = agreement;
    }

    /// <summary>
    /// Used by DealWithInfo as the GetAdConfig handler. Unlike DealWithCommonConfigs, it reads
    /// data.game_config.is_real_name_on and second_per_minute without presence checks, so both keys
    /// must be in the reply.
    /// </summary>
    public static void DealWithAdConfigs(Hashtable response)
    {
        Debug.LogError("torlatia network DealWithAdConfigs");
        Hashtable data = (Hashtable)response["data"];
        // Only the value 1 turns real-name mode on; 0 or any other integer leaves it off.
        GameManager.GetInstance().IsRealNameOn = int.Parse(((Hashtable)data["game_config"])["is_real_name_on"].ToString()) == 1 ? true : false;
        GameManager.GetInstance().SecondPerMinute =
            int.Parse(((Hashtable) data["game_config"])["second_per_minute"].ToString());
        Debug.LogError(GameManager.GetInstance().IsRealNameOn);
        Debug.LogError(GameManager.GetInstance().SecondPerMinute);
    }

    /// <summary>  
    /// 创建订单回调
    /// </summary>  
    public static void CreateOrderCallback(Hashtable response)
    {
        Hashtable data = (Hashtable) response["data"];
        
    }

    /// <summary>  
    /// 实名认证回调
    /// </summary>  
    public static void VerifyCallback(Hashtable response)
    {
        // Reply codes throughout this class are compared as text after ToString, so the branches
        // match the exact strings "200", "500" and so on.
        string code = response["code"].ToString();
        if (code == "200")
        {
            // On success the user is marked both verified and certified and the age is taken from
            // data. CERTIFY_SUCCESS is broadcast after these flags are set, so listeners read the
            // new state.
            WindowManager.Instance.ShowMessageBox("认证成功", false, false);
            GameManager.GetInstance().IsVerified = true;
            GameManager.GetInstance().IsCertified = true;
            GameManager.GetInstance().Age = int.Parse(((Hashtable)response["data"])["age"].ToString());
            Debug.LogError("年龄:" + GameManager.GetInstance().Age);
            MessageHandler.Instance.notify(Messages.CERTIFY_SUCCESS);
        }
        else if (code == "500")
        {
            // Code 500 shows the server's message; any other non-200 code is ignored without
            // feedback.
            WindowManager.Instance.ShowMessageBox(response["message"].ToString(), false, false);
        }
    }

    /// <summary>
    /// 发送验证码回调
    /// </summary>
    public static void SMSCodeCallback(Hashtable response)
    {
        string code = response["code"].ToString();
        // Any code other than 200, not just 500, shows the server's message, so a failing reply
        // must carry message.
        if (code == "200")
        {
            WindowManager.Instance.ShowMessageBox("验证码发送成功", false, false);
        }
        else
        {
            WindowManager.Instance.ShowMessageBox(response["message"].ToString(), false, false);
        }
    }

    /// <summary>
    /// 内购验证回调
    /// </summary>
    public static void OrderVerifyCallback(Hashtable response)
    {
    }

    /// <summary>
    /// 绑定手机回调
    /// </summary>
    public static void BindPhoneCallback(Hashtable response)
    {
        string code = response["code"].ToString();

        if (code == "200")
        {
            // Success also sets HasLogin, so a bound phone counts as a login. Both flags are set
            // before BIND_SUCCESS is broadcast.
            WindowManager.Instance.ShowMessageBox("绑定成功", false, false);
            GameManager.GetInstance().HasLogin = true;
            GameManager.GetInstance().IsBindPhone = true;
            MessageHandler.Instance.notify(Messages.BIND_SUCCESS);
        }
        else if (code == "500")
        {
            WindowManager.Instance.ShowMessageBox(response["message"].ToString(), false, false);
        }
    }

    /// <summary>  
    /// 手机验证登录  
    /// </summary>  
    public void PhoneLogin(string phoneNum, string code, ProcessData callback = null)
    {
        if (HasNetworkConnected() == false)
        {
            return;
        }

        // The current session's token and uid travel with the phone number and code, in
        // alphabetical field order like every signed form here.
        WWWForm form = new WWWForm();
        form.AddField("app_id", GameManager.GetInstance().AppId);
        form.AddField("code", code);
        form.AddField("device_id", DeviceManager.Instance.DeviceId);
        form.AddField("market", GameManager.GetInstance().Market);
        form.AddField("phone", phoneNum);
        form.AddField("platform", GameManager.GetInstance().Platform);
        form.AddField("token", GameManager.GetInstance().Token);
        form.AddField("uid", GameManager.GetInstance().UserID);
        form.AddField("version", GameManager.GetInstance().VersionCode);

        string qs = WWW.UnEscapeURL(Encoding.Default.GetString(form.data));
        string signature = NetWorkUtil.GetSign("POST" + "&" + NetworkConfig.PHONE_LOGIN + "&" + qs,
            NetworkConfig.SIGN_KEY);
        form.AddField("signature", signature);

        Request theRequest = new Request("post", NetworkConfig.AdReleaseConfigUrl() + NetworkConfig.PHONE_LOGIN, form);

        RequestCallback(theRequest, callback); // Make a request
    }

    /// <summary>  
    /// 绑定手机
    /// </summary>  
    public void BindPhone(string phoneNum, string code, ProcessData callback = null)
    {
        if (HasNetworkConnected() == false)
        {
            return;
        }

        // Sends the same fields as PhoneLogin; only the endpoint path differs, in both the signed
        // string and the URL.
        WWWForm form = new WWWForm();
        form.AddField("app_id", GameManager.GetInstance().AppId);
        form.AddField("code", code);
        form.AddField("device_id", DeviceManager.Instance.DeviceId);
        form.AddField("market", GameManager.GetInstance().Market);
        form.AddField("phone", phoneNum);
        form.AddField("platform", GameManager.GetInstance().Platform);
        form.AddField("token", GameManager.GetInstance().Token);
        form.AddField("uid", GameManager.GetInstance().UserID);
        form.AddField("version", GameManager.GetInstance().VersionCode);

        string qs = WWW.UnEscapeURL(Encoding.Default.GetString(form.data));
        string signature = NetWorkUtil.GetSign("POST" + "&" + NetworkConfig.BIND_PHONE + "&" + qs,
            NetworkConfig.SIGN_KEY);
        form.AddField("signature", signature);

        Request theRequest = new Request("post", NetworkConfig.AdReleaseConfigUrl() + NetworkConfig.BIND_PHONE, form);

        RequestCallback(theRequest, callback); // Make a request
    }


    /// <summary>
    /// 获取验证码
    /// </summary>
    public void RequestSMSCode(string phoneNum, SMSCodeType type, ProcessData callback = null)
    {
        if (HasNetworkConnected() == false)
        {
            return;
        }

        WWWForm form = new WWWForm();
        form.AddField("app_id", GameManager.GetInstance().AppId);
        form.AddField("device_id", DeviceManager.Instance.DeviceId);
        form.AddField("market", GameManager.GetInstance().Market);
        form.AddField("phone", phoneNum);
        form.AddField("platform", GameManager.GetInstance().Platform);
        form.AddField("token", GameManager.GetInstance().Token);
        // The SMSCodeType goes out as its integer 1, 2 or 3.
        form.AddField("type", (int) type);
        form.AddField("uid", GameManager.GetInstance().UserID);
        form.AddField("version", GameManager.GetInstance().VersionCode);

        string qs = WWW.UnEscapeURL(Encoding.Default.GetString(form.data));
        string signature = NetWorkUtil.GetSign("POST" + "&" + NetworkConfig.GET_SMS_CODE + "&" + qs,
            NetworkConfig.SIGN_KEY);
        form.AddField("signature", signature);

        Request theRequest = new Request("post", NetworkConfig.AdReleaseConfigUrl() + NetworkConfig.GET_SMS_CODE, form);

        RequestCallback(theRequest, callback); // Make a request
    }

    /// <summary>
    /// DealWithInfo calls this with DealWithDailyRewardConfig as the handler after every successful
    /// login reply.
    /// </summary>
    public void RequestDailyRewardConfig(ProcessData callback = null)
    {
        if (HasNetworkConnected() == false)
        {
            return;
        }

        WWWForm form = new WWWForm();
        form.AddField("app_id", GameManager.GetInstance().AppId);
        form.AddField("device_id", DeviceManager.Instance.DeviceId);
        form.AddField("market", GameManager.GetInstance().Market);
        form.AddField("platform", GameManager.GetInstance().Platform);
        form.AddField("token", GameManager.GetInstance().Token);
        form.AddField("uid", GameManager.GetInstance().UserID);
        form.AddField("version", GameManager.GetInstance().VersionCode);

        string qs = WWW.UnEscapeURL(Encoding.Default.GetString(form.data));
        string signature = NetWorkUtil.GetSign("POST" + "&" + NetworkConfig.GET_DAILY_REWARD_STATE + "&" + qs,
            NetworkConfig.SIGN_KEY);
        form.AddField("signature", signature);

        Request theRequest = new Request("post", NetworkConfig.AdReleaseConfigUrl() + NetworkConfig.GET_DAILY_REWARD_STATE,
            form);

        RequestCallback(theRequest, callback); // Make a request
    }

    public static void DealWithDailyRewardConfig(Hashtable response)
    {
        Hashtable data = (Hashtable) response["data"];
        ArrayList reward_list = (ArrayList) data["reward_list"];
        // days is applied as the current progress before the reward list is rebuilt.
        int days = int.Parse(data["days"].ToString());
        // 设置已经领过的
        DailyRewardManager.Instance.InitCurrentProgress(days);
        // 查询今日领取状态
        int state = int.Parse(data["state"].ToString());
        // State 0 is the only value that allows signing today; any other value blocks it.
        DailyRewardManager.Instance.CanSignToday = state == 0 ? true : false;

        // 开始进行转换
        List<DailyCellInfo> dailyCells = new List<DailyCellInfo>();
        // Each entry needs days, num and type. A missing key makes parsing throw, which aborts the
        // whole update before SetDailyRewards is reached.
        for (int i = 0; i < reward_list.Count; i++)
        {
            Hashtable dayInfo = (Hashtable) reward_list[i];
            DailyCellInfo dailyCell = new DailyCellInfo();
            dailyCell.dayCount = int.Parse(dayInfo["days"].ToString());
            dailyCell.reward = int.Parse(dayInfo["num"].ToString());
            //type: 1:金币 2:皮肤
            int type = int.Parse(dayInfo["type"].ToString());
            // Type 1 marks a coin cell; every other value, not only 2, is treated as a skin cell.
            // Example: {days: 3, num: 100, type: 1} gives dayCount 3, reward 100 and isSnakeCell
            // false.
            if (type == 1)
            {
                dailyCell.isSnakeCell = false;
            }
            else
            {
                dailyCell.isSnakeCell = true;
            }

            dailyCells.Add(dailyCell);
        }

        DailyRewardManager.Instance.SetDailyRewards(dailyCells);
    }

    public static void GetDailyRewardCallback(Hashtable response)
    {
        // Hides the loading indicator first, so it is cleared for every reply code.
        WindowManager.Instance.HideLoadingProgress();

        string code = response["code"].ToString();

        if (code == "200")
        {
            // 刷新领取状态
            DailyRewardManager.Instance.TakenReward();
            // TakenReward runs before both notifications, but CanSignToday is cleared only after
            // them, so a listener that reads it during notification still sees the old value.
            MessageHandler.Instance.notify(Messages.TAKEN_DAILY_REWARD_CELL);
            MessageHandler.Instance.notify(Messages.TAKEN_DAILY_REWARD);
            DailyRewardManager.Instance.CanSignToday = false;
        }
        else if ((response["code"]).ToString() == "303")
        {
            // Code 303 shows the already-signed message; any other code does nothing beyond hiding
            // the loader.
            WindowManager.Instance.ShowMessageBox("您已经签过到！", true, false);
        }
    }


    public void RequestSkin(bool isFree, int skinId, ProcessData callback = null)
    {
        if (HasNetworkConnected() == false)
        {
            return;
        }
        WWWForm form = new WWWForm();
        form.AddField("app_id", GameManager.GetInstance().AppId);
        // A free draw sends cost 0. Otherwise the cost is whatever GetCurrentLotteryCost returns
        // at call time.
        form.AddField("cost", isFree ? 0 : GameManager.GetInstance().GetCurrentLotteryCost());
        form.AddField("device_id", DeviceManager.Instance.DeviceId);
        form.AddField("market", GameManager.GetInstance().Market);
        form.AddField("platform", GameManager.GetInstance().Platform);

        // Placed after platform to keep alphabetical key order.
        form.AddField("skin_id", skinId);
        form.AddField("token", GameManager.GetInstance().Token);
        form.AddField("uid", GameManager.GetInstance().UserID);
        form.AddField("version", GameManager.GetInstance().VersionCode);

        string qs = WWW.UnEscapeURL(Encoding.Default.GetString(form.data));
        string signature = NetWorkUtil.GetSign("POST" + "&" + NetworkConfig.GET_SKIN + "&" + qs,
            NetworkConfig.SIGN_KEY);
        form.AddField("signature", signature);

        Request theRequest = new Request("post", NetworkConfig.AdReleaseConfigUrl() + NetworkConfig.GET_SKIN, form);

        RequestCallback(theRequest, callback); // Make a request
    }

    /// <summary>
    /// Takes source and cost in addition to the response, so it does not match ProcessData. It has
    /// to be wrapped, for example in a lambda that supplies those two values, before it is passed
    /// to RequestSkin.
    /// </summary>
    public static void RequestSkinCallback(GetSkinSource source, int cost, Hashtable response)
    {
        WindowManager.Instance.HideLoadingProgress();
        string code = response["code"].ToString();
        // data is read before the code check. Success requires both code 200 and a remain key.
        Hashtable data = (Hashtable) response["data"];

        if (code == "200" && data.Contains("remain"))
        {
            // 更新皮肤
            int currentLotterySkin = SkinManager.Instance.CurrentLotterySkin;
            // The skin granted is whatever SkinManager.CurrentLotterySkin holds when the reply
            // arrives; the skin_id sent in the request is not read back from the reply.
            SkinManager.Instance.AddSkin(currentLotterySkin);
            SkinManager.Instance.AddClickedSkin(currentLotterySkin);
            // Re-uploads the full local skin list, which now includes the new skin.
            Instance.UploadUserSkin();

            // 开始抽奖
            WindowManager.Instance.ShowLottery(currentLotterySkin);

            // remain and buy_skin_times replace the local values instead of the cost being
            // subtracted locally, and ChangeCoin(0) runs after TotalCoin is set.
            int remain = int.Parse(data["remain"].ToString());
            int buySkinTime = int.Parse(data["buy_skin_times"].ToString());
            GameManager.GetInstance().BuySkinTime = buySkinTime;
            GameManager.GetInstance().TotalCoin = remain;
            GameManager.GetInstance().ChangeCoin(0);
            MessageHandler.Instance.notify(Messages.BUY_SKIN_COST_UPDATE);

            // The skin log uses the source and cost handed to this handler, not values from the
            // reply.
            Instance.ReportGetSkin(source, currentLotterySkin, cost);
        }
        else if (code == "302")
        {
            // Code 302 shows the not-enough-coins message; other codes are ignored.
            WindowManager.Instance.ShowMessageBox("金币不足", true, false);
        }
    }

    public void RequestGetDailyReward(ProcessData callback = null)
    {
        if (HasNetworkConnected() == false)
        {
            return;
        }

        WWWForm form = new WWWForm();
        form.AddField("app_id", GameManager.GetInstance().AppId);
        form.AddField("device_id", DeviceManager.Instance.DeviceId);
        form.AddField("market", GameManager.GetInstance().Market);
        form.AddField("platform", GameManager.GetInstance().Platform);
        form.AddField("token", GameManager.GetInstance().Token);
        form.AddField("uid", GameManager.GetInstance().UserID);
        form.AddField("version", GameManager.GetInstance().VersionCode);

        string qs = WWW.UnEscapeURL(Encoding.Default.GetString(form.data));
        string signature = NetWorkUtil.GetSign("POST" + "&" + NetworkConfig.GET_DAILY_REWARD + "&" + qs,
            NetworkConfig.SIGN_KEY);
        form.AddField("signature", signature);

        Request theRequest = new Request("post", NetworkConfig.AdReleaseConfigUrl() + NetworkConfig.GET_DAILY_REWARD, form);

        RequestCallback(theRequest, callback); // Make a request
    }

    /// <summary>
    /// Sends the stored token and uid. When DealWithUserInfo handles the reply, code 401 falls back
    /// to a visitor login.
    /// </summary>
    public void RequestUserInfo(ProcessData callback = null)
    {
        if (HasNetworkConnected() == false)
        {
            return;
        }

        WWWForm form = new WWWForm();
        form.AddField("app_id", GameManager.GetInstance().AppId);
        form.AddField("device_id", DeviceManager.Instance.DeviceId);
        Debug.Log("deviceid:" + DeviceManager.Instance.DeviceId);
        form.AddField("market", GameManager.GetInstance().Market);
        form.AddField("platform", GameManager.GetInstance().Platform);
        form.AddField("token", GameManager.GetInstance().Token);
        form.AddField("uid", GameManager.GetInstance().UserID);
        form.AddField("version", GameManager.GetInstance().VersionCode);

        string qs = WWW.UnEscapeURL(Encoding.Default.GetString(form.data));
        string signature = NetWorkUtil.GetSign("POST" + "&" + NetworkConfig.GET_USER_INFO + "&" + qs,
            NetworkConfig.SIGN_KEY);
        form.AddField("signature", signature);
        Debug.LogWarning("RequestUserInfo");
        Request theRequest = new Request("post", NetworkConfig.AdReleaseConfigUrl() + NetworkConfig.GET_USER_INFO, form);

        RequestCallback(theRequest, callback); // Make a request
    }

    /// <summary>
    /// 游客登陆请求
    /// </summary>
    public void RequestVisitorLogin(ProcessData callback = null)
    {
        Debug.LogWarning("RequestVisitorLogin");
        if (HasNetworkConnected() == false)
        {
            return;
        }

        WWWForm form = new WWWForm();
        form.AddField("app_id", GameManager.GetInstance().AppId);
        form.AddField("device_id", DeviceManager.Instance.DeviceId);
        // Unlike RequestUserInfo, no token or uid is sent, only app and device identity plus
        // is_upgrade as 1 or 0.
        form.AddField("is_upgrade", GameManager.GetInstance().IsUpgrade ? 1 : 0);
        form.AddField("market", GameManager.GetInstance().Market);
        form.AddField("platform", GameManager.GetInstance().Platform);
        form.AddField("version", GameManager.GetInstance().VersionCode);

        string qs = WWW.UnEscapeURL(Encoding.Default.GetString(form.data));
        string signature = NetWorkUtil.GetSign("POST" + "&" + NetworkConfig.VISITOR_LOGIN + "&" + qs,
            NetworkConfig.SIGN_KEY);
        form.AddField("signature", signature);

        Request theRequest = new Request("post", NetworkConfig.AdReleaseConfigUrl() + NetworkConfig.VISITOR_LOGIN, form);

        RequestCallback(theRequest, callback); // Make a request
    }

    /// <summary>
    /// 上传用户所有的皮肤（已购买和抽奖获得的）
    /// </summary>
    public void UploadUserSkin(ProcessData callback = null)
    {
        if (HasNetworkConnected() == false)
        {
            return;
        }

        WWWForm form = new WWWForm();
        form.AddField("app_id", GameManager.GetInstance().AppId);
        form.AddField("device_id", DeviceManager.Instance.DeviceId);
        form.AddField("market", GameManager.GetInstance().Market);
        form.AddField("platform", GameManager.GetInstance().Platform);
        // Builds a JSON array with one {skin_id, time} object per current skin, each stamped with
        // the current timestamp, and sends it Base64 encoded as the single skin_list field.
        ArrayList skinArray = new ArrayList();
        List<Skin> skins = SkinManager.Instance.GetCurrentSkins();
        for (int i = 0; i < skins.Count; i++)
        {
            Hashtable skin = new Hashtable();
            skin.Add("skin_id", skins[i].id);
            skin.Add("time", TimeUtil.GetTimeStamp(true));
            skinArray.Add(skin);
        }

        form.AddField("skin_list", Base64Encode(JSON.JsonEncode(skinArray)));
        form.AddField("token", GameManager.GetInstance().Token);
        form.AddField("uid", GameManager.GetInstance().UserID);
        form.AddField("version", GameManager.GetInstance().VersionCode);

        string qs = WWW.UnEscapeURL(Encoding.Default.GetString(form.data));
        string signature = NetWorkUtil.GetSign("POST" + "&" + NetworkConfig.UPLOAD_USER_SKIN + "&" + qs,
            NetworkConfig.SIGN_KEY);
        form.AddField("signature", signature);

        Request theRequest = new Request("post", NetworkConfig.AdReleaseConfigUrl() + NetworkConfig.UPLOAD_USER_SKIN, form);
        RequestCallback(theRequest, callback); // Make a request
    }

    public static void DealWithInfo(Hashtable response)
    {
        // Applies a full account snapshot from a login or user-info reply, then starts follow-up
        // requests. user_info, total_time, online_time, user_extra, user_currency, user_score and
        // user_skin are required; a missing one throws midway, leaving GameManager partly updated.
        Hashtable data = (Hashtable) response["data"];

        string userID = ((Hashtable)data["user_info"])["uid"].ToString();
        GameManager.GetInstance().UserID = userID;

        string totalTime = data["total_time"].ToString();
        // Integer division by 60, so 125 becomes 2 and anything below 60 becomes 0.
        GameManager.GetInstance().TotalTime = int.Parse(totalTime) / 60;

        string onlineTime = data["online_time"].ToString();
        GameManager.GetInstance().OnlineTime = int.Parse(onlineTime) / 60;

        string age = ((Hashtable) data["user_extra"])["age"].ToString();
        GameManager.GetInstance().Age = int.Parse(age);
        bool isCertify = (((Hashtable)data["user_extra"])["is_certify"]).ToString() == "1";
        GameManager.GetInstance().IsCertified = isCertify;

        int loginType = int.Parse(((Hashtable) data["user_info"])["login_type"].ToString());
        // A reply without token keeps the existing GameManager token, which is still written to
        // PlayerPrefs below.
        if (data.Contains("token"))
        {
            GameManager.GetInstance().Token = data["token"].ToString();
        }

        // The UserID and Token PlayerPrefs keys keep the session stored across launches.
        PlayerPrefs.SetString("UserID", userID);
        PlayerPrefs.SetString("Token", GameManager.GetInstance().Token);

        // 皮肤
        ArrayList skins = (ArrayList) data["user_skin"];
        // Server skins are added on top of the local ones; nothing here removes a skin that the
        // server does not list.
        for (int i = 0; i < skins.Count; i++)
        {
            Hashtable skin = (Hashtable) skins[i];
            int skinId = int.Parse(skin["skin_id"].ToString());
            SkinManager.Instance.AddSkin(skinId);
            SkinManager.Instance.AddClickedSkin(skinId);
        }

        // 更新挑战系统信息
        if (data.ContainsKey("user_archive"))
        {
            // Without user_archive the challenge manager receives null rather than being skipped,
            // so it has to accept a missing archive.
            GameManager.GetInstance().challengeManager.HandleChallengeSystemStateInfoFromServer((Hashtable) data["user_archive"]);
        }
        else
        {
            GameManager.GetInstance().challengeManager.HandleChallengeSystemStateInfoFromServer(null);
        }

        // 更新新手引导状态信息
        int guide_state = int.Parse(((Hashtable)data["user_extra"])["guide_state"].ToString());
        // Any guide_state above 0 passes true; zero or a negative value passes false.
        GameManager.GetInstance().beginnerGuideManager.SyncBeginnerInfoFromServer(guide_state > 0);

        // 同步货币信息
        int coin = int.Parse(((Hashtable) data["user_currency"])["coin"].ToString());
        // 同步解锁皮肤次数
        int buySkinTime = int.Parse(((Hashtable) data["user_extra"])["buy_skin_times"].ToString());
        // TotalCoin and BuySkinTime take the server values outright.
        GameManager.GetInstance().TotalCoin = coin;
        GameManager.GetInstance().BuySkinTime = buySkinTime;
        // is_bind_phone gates both the phone flag and the verified flag. When it is present,
        // BIND_SUCCESS and CERTIFY_SUCCESS are broadcast whatever the values, so listeners must
        // read the flags rather than assume success.
        if (((Hashtable) data["user_extra"]).Contains("is_bind_phone"))
        {
            int isBindPhone = int.Parse(((Hashtable) data["user_extra"])["is_bind_phone"].ToString());
            GameManager.GetInstance().IsBindPhone = isBindPhone == 1 ? true : false;
            int isCertified = int.Parse(((Hashtable) data["user_extra"])["is_certify"].ToString());
            GameManager.GetInstance().IsVerified = isCertified == 1 ? true : false;
            MessageHandler.Instance.notify(Messages.BIND_SUCCESS);
            MessageHandler.Instance.notify(Messages.CERTIFY_SUCCESS);
        }

        // 获取最高分
        if (((Hashtable) data["user_score"]).Contains("max_score"))
        {
            int maxScore = int.Parse(((Hashtable) data["user_score"])["max_score"].ToString());
            int localScore = PlayerPrefs.GetInt("HighestScore", 0);
            // A higher server score overwrites the local one; otherwise the local score is
            // uploaded, including when the two are equal. Example: server 80 and local 120 upload
            // 120; server 150 and local 120 store 150.
            if (maxScore > localScore)
            {
                PlayerPrefs.SetInt("HighestScore", maxScore);
            }
            else
            {
                Instance.UploadBestScore(localScore);
            }

            // Sent whenever max_score is present, whichever way the scores were reconciled.
            MessageHandler.Instance.notify(Messages.BEST_SCORE_CHANGED);
        }

        // ChangeCoin(0) runs with the coin value assigned above, and TotalCoin is assigned the
        // same value again afterwards.
        GameManager.GetInstance().ChangeCoin(0);
        GameManager.GetInstance().TotalCoin = coin;

        //发木牌点获取信息
        Instance.RequestDailyRewardConfig(DealWithDailyRewardConfig);
        
        // The daily reward request, this skin upload and the ad config request are each sent on
        // every successful login reply. Their replies arrive later, in no order this code sets.
        Instance.UploadUserSkin();
        MessageHandler.Instance.notify(Messages.BUY_SKIN_COST_UPDATE);

        // Sent last; DealWithAdConfigs applies its real-name and timing values.
        Instance.GetAdConfig(DealWithAdConfigs);
    }

    public static void DealWithUserInfo(Hashtable response)
    {   
        Debug.LogWarning("torlatia debug:DealWithUserInfo" );
        string code = response["code"].ToString();

        if (code == "200")
        {
            // The snapshot is applied before HasLogin is set, so the follow-up requests
            // DealWithInfo sends go out while HasLogin still holds its previous value.
            DealWithInfo(response);
            GameManager.GetInstance().HasLogin = true;
        }
        else if (code == "500")
        {
            WindowManager.Instance.ShowMessageBox(response["message"].ToString(), false, false);
        }
        else if (code == "401")
        {
            Debug.LogWarning("torlatia debug:Not login, relogin");
            // Code 401 starts a visitor login. Its reply goes through DealWithVisitorLogin, which
            // ends in DealWithInfo like a normal success.
            Network.Instance.RequestVisitorLogin(DealWithVisitorLogin);
        }
    }

    /// <summary>
    /// 上传在线时长信息返回处理
    /// </summary>
    public static void UploadOnlineTimeCallback(Hashtable response)
    {
        string code = response["code"].ToString();
        if (code == "200")
        {
            // The server's times are divided by 60 with integer division, the same conversion
            // DealWithInfo uses.
            GameManager.GetInstance().OnlineTime =
                int.Parse(((Hashtable) response["data"])["online_time"].ToString()) / 60;
            GameManager.GetInstance().TotalTime =
                int.Parse(((Hashtable) response["data"])["total_time"].ToString()) / 60;
        }
        else if (code == "500")
        {
            WindowManager.Instance.ShowMessageBox(response["message"].ToString(), false, false);
        }
        else if (code == "401")
        {
            Debug.LogWarning("torlatia debug:Not login, relogin");
            // Same 401 fallback as DealWithUserInfo.
            Network.Instance.RequestVisitorLogin(DealWithVisitorLogin);
        }
    }

    public static void DealWithPhoneLogin(Hashtable response)
    {
        Debug.LogWarning("torlatia debug:DealWithPhoneLogin" );
        string code = response["code"].ToString();

        if (code == "200")
        {
            // The snapshot is applied before PHONE_LOGIN_SUCCESS is broadcast with true. Codes
            // other than 200 and 500, including 401, do nothing.
            DealWithInfo(response);
            MessageHandler.Instance.notify<bool>(Messages.PHONE_LOGIN_SUCCESS, true);
            WindowManager.Instance.ShowMessageBox("登录成功", false, false);
            GameManager.GetInstance().HasLogin = true;
        }
        else if (code == "500")
        {
            WindowManager.Instance.ShowMessageBox(response["message"].ToString(), false, false);
        }
    }

    public static void DealWithVisitorLogin(Hashtable response)
    {
        Debug.LogWarning("torlatia debug:DealWithVisitorLogin" );
        string code = response["code"].ToString();

        if (code == "200")
        {
            // Same success path as DealWithUserInfo but with no 401 branch, so a failed visitor
            // login does not start another one and the fallback cannot loop.
            DealWithInfo(response);
            GameManager.GetInstance().HasLogin = true;
        }
        else if (code == "500")
        {
            WindowManager.Instance.ShowMessageBox(response["message"].ToString(), false, false);
        }
    }

    /// <summary>  
    /// 内购订单验证  
    /// </summary>  
    public void OrderVerify(string productId, string recipt, ProcessData callback = null)
    {
        if (HasNetworkConnected() == false)
        {
            return;
        }

        WWWForm form = new WWWForm();
        form.AddField("app_id", GameManager.GetInstance().AppId);
        form.AddField("device_id", DeviceManager.Instance.DeviceId);
        form.AddField("market", GameManager.GetInstance().Market);
        // The productId argument is sent as order_id and recipt as receipt_data; no token or uid
        // is included.
        form.AddField("order_id", productId);
        form.AddField("platform", GameManager.GetInstance().Platform);
        form.AddField("receipt_data", recipt);
        form.AddField("version", GameManager.GetInstance().VersionCode);

        string qs = WWW.UnEscapeURL(Encoding.Default.GetString(form.data));
        string signature = NetWorkUtil.GetSign("POST" + "&" + NetworkConfig.APPLE_VERIFY + "&" + qs,
            NetworkConfig.SIGN_KEY);
        form.AddField("signature", signature);

        Request theRequest = new Request("post", NetworkConfig.AdReleaseConfigUrl() + NetworkConfig.APPLE_VERIFY, form);

        RequestCallback(theRequest, callback); // Make a request
    }

    /// <summary>  
    /// 上传成就  
    /// </summary>  
    public void UploadAchieveInfo(string achievementInfo, ProcessData callback = null)
    {
        if (HasNetworkConnected() == false)
        {
            return;
        }

        WWWForm form = new WWWForm();
        // The achievement text is UTF-8 then Base64 encoded. "achievement" sorts before "app_id",
        // so it is added first.
        form.AddField("achievement", Base64Encode(achievementInfo));
        form.AddField("app_id", GameManager.GetInstance().AppId);
        form.AddField("device_id", DeviceManager.Instance.DeviceId);
        form.AddField("market", GameManager.GetInstance().Market);
        form.AddField("platform", GameManager.GetInstance().Platform);
        form.AddField("token", GameManager.GetInstance().Token);
        form.AddField("uid", GameManager.GetInstance().UserID);
        form.AddField("version", GameManager.GetInstance().VersionCode);

        string qs = WWW.UnEscapeURL(Encoding.Default.GetString(form.data));
        string signature = NetWorkUtil.GetSign("POST" + "&" + NetworkConfig.UPLOAD_ACHIEVE_INFO + "&" + qs,
            NetworkConfig.SIGN_KEY);
        form.AddField("signature", signature);

        Request theRequest = new Request("post", NetworkConfig.AdReleaseConfigUrl() + NetworkConfig.UPLOAD_ACHIEVE_INFO, form);

        RequestCallback(theRequest, callback); // Make a request
    }

    /// <summary>  
    /// 获取成就配置  
    /// </summary>  
    public void GetAchievementConfig(ProcessData callback = null)
    {
        Debug.LogWarning("torlatia network:GetAchievementConfig");
        if (HasNetworkConnected() == false)
        {
            return;
        }

        // A plain GET with no form, signature or session fields.
        string requestUrl = NetworkConfig.AdReleaseConfigUrl() + NetworkConfig.GET_ACHIEVEMENT_CONFIG;

        Request theRequest = new Request("get", requestUrl);
        RequestCallback(theRequest, callback);
    }

    public static void DealWithAchievementConfigs(Hashtable response)
    {
        // The as cast yields null when data is missing or not an object, and that null is passed
        // on to the challenge manager instead of stopping here.
        Hashtable data = response["data"] as Hashtable;
        GameManager.GetInstance().challengeManager.HandleChallengeConfigFromServer(data);
    }

    public void AchieveComplete(int coin, ProcessData callback = null)
    {
        if (HasNetworkConnected() == false)
        {
            return;
        }

        WWWForm form = new WWWForm();
        form.AddField("app_id", GameManager.GetInstance().AppId);
        // The caller's coin value is sent as given.
        form.AddField("coin", coin);
        form.AddField("device_id", DeviceManager.Instance.DeviceId);
        form.AddField("market", GameManager.GetInstance().Market);
        form.AddField("platform", GameManager.GetInstance().Platform);
        form.AddField("token", GameManager.GetInstance().Token);
        form.AddField("uid", GameManager.GetInstance().UserID);
        form.AddField("version", GameManager.GetInstance().VersionCode);

        string qs = WWW.UnEscapeURL(Encoding.Default.GetString(form.data));
        string signature = NetWorkUtil.GetSign("POST" + "&" + NetworkConfig.ACHIEVE_COMPLETE + "&" + qs,
            NetworkConfig.SIGN_KEY);
        form.AddField("signature", signature);

        Request theRequest = new Request("post", NetworkConfig.AdReleaseConfigUrl() + NetworkConfig.ACHIEVE_COMPLETE, form);

        RequestCallback(theRequest, callback); // Make a request
    }

    public static void AchieveCompleteCallback(Hashtable response)
    {
        string code = response["code"].ToString();

        Hashtable data = (Hashtable) response["data"];

        // Only a 200 reply carrying remain changes coins. The balance is replaced by the server
        // value, and ChangeCoin(0) runs after it.
        if (code == "200" && data.Contains("remain"))
        {
            int remain = int.Parse(data["remain"].ToString());

            GameManager.GetInstance().TotalCoin = remain;
            GameManager.GetInstance().ChangeCoin(0);
        }
    }

    public void UploadOnlineTime(ProcessData callback = null)
    {
        if (HasNetworkConnected() == false)
        {
            return;
        }

        WWWForm form = new WWWForm();
        form.AddField("app_id", GameManager.GetInstance().AppId);
        form.AddField("device_id", DeviceManager.Instance.DeviceId);
        // Adds the device IDFA as an extra field, sorted between device_id and market; the form
        // carries no time value.
        form.AddField("idfa", DeviceManager.Instance.DeviceIDFA);
        form.AddField("market", GameManager.GetInstance().Market);
        form.AddField("platform", GameManager.GetInstance().Platform);
        form.AddField("token", GameManager.GetInstance().Token);
        form.AddField("uid", GameManager.GetInstance().UserID);
        form.AddField("version", GameManager.GetInstance().VersionCode);

        string qs = WWW.UnEscapeURL(Encoding.Default.GetString(form.data));
        string signature = NetWorkUtil.GetSign("POST" + "&" + NetworkConfig.UPLOAD_ONLINE_TIME + "&" + qs,
            NetworkConfig.SIGN_KEY);
        form.AddField("signature", signature);

        Request theRequest =
            new Request("post", NetworkConfig.AdReleaseConfigUrl() + NetworkConfig.UPLOAD_ONLINE_TIME, form); 

        RequestCallback(theRequest, callback); // Make a request
    }

    public void UploadBeginnerGuideDone(ProcessData callback = null)
    {
        if (HasNetworkConnected() == false)
        {
            return;
        }

        // Carries only identity and session fields; the endpoint path is the only part that
        // differs from the other session calls.
        WWWForm form = new WWWForm();
        form.AddField("app_id", GameManager.GetInstance().AppId);
        form.AddField("device_id", DeviceManager.Instance.DeviceId);
        form.AddField("market", GameManager.GetInstance().Market);
        form.AddField("platform", GameManager.GetInstance().Platform);
        form.AddField("token", GameManager.GetInstance().Token);
        form.AddField("uid", GameManager.GetInstance().UserID);
        form.AddField("version", GameManager.GetInstance().VersionCode);

        string qs = WWW.UnEscapeURL(Encoding.Default.GetString(form.data));
        string signature = NetWorkUtil.GetSign("POST" + "&" + NetworkConfig.UPLOAD_BEGINNER_GUIDE_DONE + "&" + qs,
            NetworkConfig.SIGN_KEY);
        form.AddField("signature", signature);

        Request theRequest =
            new Request("post", NetworkConfig.AdReleaseConfigUrl() + NetworkConfig.UPLOAD_BEGINNER_GUIDE_DONE, form);

        RequestCallback(theRequest, callback); // Make a request
    }

    public void GetCommonConfig(ProcessData callback = null)
    {
        Debug.LogWarning("torlatia network:GetCommonConfig");
        if (HasNetworkConnected() == false)
        {
            return;
        }
        
        string market = GameManager.GetInstance().Market;
        string version_code = GameManager.GetInstance().VersionCode;
        string requestUrl = NetworkConfig.AdReleaseConfigUrl() + NetworkConfig.GET_COMMON_CONFIG;
        // The URL is base + path + "/" + market + "/" + version code. For example, market m1 and
        // version 10 end the URL in "/m1/10". Neither part is URL-escaped.
        requestUrl = requestUrl + "/" + market + "/" + version_code;

        Request theRequest = new Request("get",
            requestUrl);
        RequestCallback(theRequest, callback);
    }

    public void GetAdConfig(ProcessData callback = null)
    {
        Debug.LogWarning("torlatia network:GetAdConfig");
        if (HasNetworkConnected() == false)
        {
            return;
        }

        string market = GameManager.GetInstance().Market;
        string version_code = GameManager.GetInstance().VersionCode;
        string requestUrl = NetworkConfig.AdReleaseConfigUrl() + NetworkConfig.GET_AD_CONFIG;
        // Built the same way as GetCommonConfig, but on the ad config path.
        requestUrl = requestUrl + "/" + market + "/" + version_code;

        Request theRequest = new Request("get",
            requestUrl);
        RequestCallback(theRequest, callback);
    }

    /// <summary>
    /// 上报充值事件
    /// </summary>
    /// <param name="amount">充值金额（单位是元）</param>
    public void ReportOrderEvent(int amount)
    {
        if (HasNetworkConnected() == false)
        {
            return;
        }

        WWWForm form = new WWWForm();
        form.AddField("amount", amount);
        form.AddField("app_id", GameManager.GetInstance().AppId);
        // The currency is fixed to CNY for every report.
        form.AddField("currency", "CNY");
        form.AddField("device_id", DeviceManager.Instance.DeviceId);
        form.AddField("market", GameManager.GetInstance().Market);
        form.AddField("platform", GameManager.GetInstance().Platform);
        form.AddField("version", GameManager.GetInstance().VersionCode);

        string qs = WWW.UnEscapeURL(Encoding.Default.GetString(form.data));
        // Signed with ROAS_SIGN_KEY and sent to AdReportUrl, like the ad reports.
        string signature = NetWorkUtil.GetSign("POST" + "&" + NetworkConfig.REPORT_ORDER_EVENT + "&" + qs,
            NetworkConfig.ROAS_SIGN_KEY);
        form.AddField("signature", signature);

        Request theRequest = new Request("post", NetworkConfig.AdReportUrl() + NetworkConfig.REPORT_ORDER_EVENT, form);
        RequestCallback(theRequest); // Make a request
    }

    /// <summary>
    /// 游戏结果上报
    /// </summary>
    public void ReportGameResult(int score, float gametime, int relive, int skinId, GameMode gamemode)
    {
        if (HasNetworkConnected() == false)
        {
            return;
        }

        string platform = GameManager.GetInstance().Platform;
        string market = GameManager.GetInstance().Market;
        string version_code = GameManager.GetInstance().VersionCode;
        string device_id = DeviceManager.Instance.DeviceId;

        // Parameters are appended with a leading &, so REPORT_API_URL must already contain a query
        // part. Values go in without URL escaping, and mode is the integer value of the GameMode.
        string reportUrl = NetworkConfig.REPORT_API_URL + "&platform=" + platform + "&market=" + market +
                           "&version=" + version_code + "&device_id=" + device_id +
                           "&score=" + score.ToString() + "&gametime=" + gametime.ToString() +
                           "&relive=" + relive.ToString() + "&skin_id=" + skinId.ToString() +
                           "&uid=" + GameManager.GetInstance().UserID
                           + "&mode=" + (int) gamemode ;

        Request theRequest = new Request("get", reportUrl);
        // Fire-and-forget: no signature, no handler and no reply parsing.
        RequestNoCallback(theRequest);
    }

    /// <summary>
    /// 评论事件
    /// </summary>
    public void ReportComment(CommentStatus status)
    {
        if (HasNetworkConnected() == false)
        {
            return;
        }

        string platform = GameManager.GetInstance().Platform;
        string market = GameManager.GetInstance().Market;
        string version_code = GameManager.GetInstance().VersionCode;
        string device_id = DeviceManager.Instance.DeviceId;

        // The status goes out as its integer 1, 2 or 3.
        string reportUrl = NetworkConfig.REPORT_COMMENT_URL + "&platform=" + platform + "&market=" + market +
                           "&version=" + version_code + "&device_id=" + device_id +
                           "&comment_status=" + ((int) status).ToString() +
                           "&uid=" + GameManager.GetInstance().UserID;

        Request theRequest = new Request("get", reportUrl);
        RequestNoCallback(theRequest);
    }

    /// <summary>
    /// 广告事件
    /// </summary>
    public void ReportAdLog(string adPlatform, AdType type, AdLogType logType, AdSource adSource)
    {
        if (HasNetworkConnected() == false)
        {
            return;
        }

        string platform = GameManager.GetInstance().Platform;
        string market = GameManager.GetInstance().Market;
        string version_code = GameManager.GetInstance().VersionCode;
        string device_id = DeviceManager.Instance.DeviceId;
        string mainLand = GameManager.GetInstance().IsMainLandUser() ? "0" : "1";

        string reportUrl = NetworkConfig.REPORT_AD_LOG_URL + "&platform=" + platform + "&market=" + market +
                           "&version=" + version_code + "&device_id=" + device_id + "&ad_platform=" + adPlatform +
                           // 港澳 1为非大陆
                           "&ad_type=" + ((int) type).ToString() + "&log_type=" + ((int) logType).ToString() +
                           "&location=" + mainLand + "&uid=" + GameManager.GetInstance().UserID;

        // source is appended only when adSource is not AdSource.Nothing, so that value never
        // appears in the URL.
        if (adSource != AdSource.Nothing)
        {
            reportUrl += "&source=" + ((int) adSource).ToString();
        }

        // The full report URL, including device id and uid, is written to the log before sending.
        Debug.Log("torlatia ads:" + reportUrl);
        Request theRequest = new Request("get", reportUrl);
        RequestNoCallback(theRequest);
    }

    public void ReportChallengeComplete(int challengeId, int challengeGameCount)
    {
        if (HasNetworkConnected() == false)
        {
            return;
        }

        string platform = GameManager.GetInstance().Platform;
        string market = GameManager.GetInstance().Market;
        string version_code = GameManager.GetInstance().VersionCode;
        string device_id = DeviceManager.Instance.DeviceId;

        // challengeId is sent as item_id and challengeGameCount as num.
        string reportUrl = NetworkConfig.REPORT_ACHIEVEMENT_LOG_URL + "&platform=" + platform + "&market=" + market +
                           "&version=" + version_code + "&device_id=" + device_id + "&item_id=" + challengeId.ToString() +
                           "&num=" + challengeGameCount.ToString() + "&uid=" + GameManager.GetInstance().UserID;

        Request theRequest = new Request("get", reportUrl);
        RequestNoCallback(theRequest);
    }

    /// <summary>
    /// 获得皮肤
    /// </summary>
    public void ReportGetSkin(GetSkinSource source, int skinId, int cost)
    {
        if (HasNetworkConnected() == false)
        {
            return;
        }

        string platform = GameManager.GetInstance().Platform;
        string market = GameManager.GetInstance().Market;
        string version_code = GameManager.GetInstance().VersionCode;
        string device_id = DeviceManager.Instance.DeviceId;

        // RequestSkinCallback calls this after a successful draw, passing the source and cost it
        // received.
        string reportUrl = NetworkConfig.REPORT_SKIN_LOG_URL + "&platform=" + platform + "&market=" + market +
                           "&version=" + version_code + "&device_id=" + device_id + "&source=" + ((int) source).ToString() +
                           "&skin_id=" + skinId.ToString() + "&cost=" + cost.ToString() + "&uid=" +
                           GameManager.GetInstance().UserID;

        Request theRequest = new Request("get", reportUrl);
        RequestNoCallback(theRequest);
    }

    /// <summary>
    /// 用户动作
    /// </summary> 
    public void ReportActionLog(string eventName, string extra)
    {
        if (HasNetworkConnected() == false)
        {
            return;
        }

        string platform = GameManager.GetInstance().Platform;
        string market = GameManager.GetInstance().Market;
        string version_code = GameManager.GetInstance().VersionCode;
        string device_id = DeviceManager.Instance.DeviceId;

        // Only extra is URL-escaped. eventName and the other values go in unescaped, so an event
        // name containing & or spaces changes the query.
        string reportUrl = NetworkConfig.REPORT_ACTION_LOG_URL + "&platform=" + platform + "&market=" + market +
                           "&version=" + version_code + "&device_id=" + device_id + "&event=" + eventName +
                           "&extra=" + WWW.EscapeURL(extra) + "&uid=" + GameManager.GetInstance().UserID;

        Request theRequest = new Request("get", reportUrl);
        RequestNoCallback(theRequest);
    }

    /// <summary>
    /// DealWithInfo calls this when the local best score is not below the server's. The reply is
    /// decoded and dropped.
    /// </summary>
    public void UploadBestScore(int score)    
    {
        if (HasNetworkConnected() == false)
        {
            return;
        }

        WWWForm form = new WWWForm();
        form.AddField("app_id", GameManager.GetInstance().AppId);
        form.AddField("device_id", DeviceManager.Instance.DeviceId);
        form.AddField("market", GameManager.GetInstance().Market);
        form.AddField("platform", GameManager.GetInstance().Platform);
        form.AddField("score", score);
        form.AddField("token", GameManager.GetInstance().Token);
        form.AddField("uid", GameManager.GetInstance().UserID);
        form.AddField("version", GameManager.GetInstance().VersionCode);

        string qs = WWW.UnEscapeURL(Encoding.Default.GetString(form.data));
        string signature = NetWorkUtil.GetSign("POST" + "&" + NetworkConfig.UPLOAD_BEST_SCORE + "&" + qs,
            NetworkConfig.SIGN_KEY);
        form.AddField("signature", signature);

        Request theRequest = new Request("post", NetworkConfig.AdReleaseConfigUrl() + NetworkConfig.UPLOAD_BEST_SCORE, form);

        RequestCallback(theRequest); // Make a request
    }

    public void RequestVerify(string phone, string code, string name, string id, ProcessData callback = null)
    {
        if (HasNetworkConnected() == false)
        {
            return;
        }

        // Keeps alphabetical order: idcard sits between device_id and market, and name between
        // market and phone.
        WWWForm form = new WWWForm();
        form.AddField("app_id", GameManager.GetInstance().AppId);
        form.AddField("code", code);
        form.AddField("device_id", DeviceManager.Instance.DeviceId);
        form.AddField("idcard", id);
        form.AddField("market", GameManager.GetInstance().Market);
        form.AddField("name", name);
        form.AddField("phone", phone);
        form.AddField("platform", GameManager.GetInstance().Platform);
        form.AddField("token", GameManager.GetInstance().Token);
        form.AddField("uid", GameManager.GetInstance().UserID);
        form.AddField("version", GameManager.GetInstance().VersionCode);

        string qs = WWW.UnEscapeURL(Encoding.Default.GetString(form.data));
        string signature = NetWorkUtil.GetSign("POST" + "&" + NetworkConfig.CERTIFY + "&" + qs,
            NetworkConfig.SIGN_KEY);
        form.AddField("signature", signature);

        Request theRequest = new Request("post", NetworkConfig.AdReleaseConfigUrl() + NetworkConfig.CERTIFY, form);

        RequestCallback(theRequest, callback); // Make a request
    }

    public void CheckIpv6()
    {
        try
        {
            // A fixed public host name is used only to see which address family the resolver
            // returns.
            string host = "www.baidu.com";

            // Resolution is synchronous, so the calling thread blocks until DNS answers or fails.
            IPAddress[] ips =
                System.Net.Dns.GetHostAddresses(host);

            IsIpv6Network = false;
            // Only the first returned address decides. An IPv6 first address sets true and an IPv4
            // one false; any other family leaves the false set just above.
            if (ips[0].AddressFamily == AddressFamily.InterNetworkV6)
            {
                IsIpv6Network = true;
            }
            else if (ips[0].AddressFamily == AddressFamily.InterNetwork)
            {
                IsIpv6Network = false;
            }
        }
        catch (Exception ex)
        {
            // Any failure, such as a DNS error or an empty address list that makes the
            // first-element access throw, leaves the flag false.
            Debug.LogWarning(ex.StackTrace);
            IsIpv6Network = false;
        }
    }
}
