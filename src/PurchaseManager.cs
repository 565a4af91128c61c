/*
 * Tracks the order in progress and keeps receipts that still await verification. Other code sets
 * CurrentOrderId and CurrentPrice before the store reports back. On success the receipt is sent to
 * Network for verification, logged locally, stored as unverified and the order id cleared. The
 * unverified orders live in a dictionary mirrored into PlayerPrefs under "UnHandledOrders" as a
 * flat comma list of id,receipt pairs. LoadUnHandledOrders rebuilds the dictionary from it, and
 * ClearUnHandledOrders empties both.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Scripts.GameLogic.Managers;


public class PurchaseManager : MonoBehaviour {
	private static PurchaseManager _instance = null;

    private string _currentOrderId = string.Empty;
    private string _currentProductId = string.Empty;

    /// <summary>
    /// 购买的产品金币数
    /// </summary>
    private int _currentProductCoin;

    /// <summary>
    /// Order id to receipt; keys must be unique, since Dictionary.Add throws ArgumentException on a
    /// repeat.
    /// </summary>
    private Dictionary<string, string> _unHandledOrders = new Dictionary<string, string>();

    private int _currentPrice;

    private PurchaseManager() {
	}

    public string CurrentOrderId {
        get { return _currentOrderId; }
        set { _currentOrderId = value; }
    }
    public string CurrentProductId {
        get { return _currentProductId; }
        set { _currentProductId = value; }
    }

    public int CurrentProductCoin {
        get { return _currentProductCoin; }
        set { _currentProductCoin = value; }
    }

    public static PurchaseManager Instance {
        get {
            if (ReferenceEquals(_instance, null)) {
                _instance = new PurchaseManager();
            }

            return _instance;
        }
    }


    public int CurrentPrice {
        set { _currentPrice = value; }
        get { return _currentPrice; }
    }

    void Awake() {
        _instance = this;
    }
	// Use this for initialization
	void Start () {
	}

    public void ProcessPurchaseSuccess(string receipt) {
        Debug.LogWarning(receipt);
        // 订单校验相关
        Debug.LogWarning("ProcessPurchase:" + Instance.CurrentOrderId);

        // The verify result arrives through Network.OrderVerifyCallback; nothing here waits for
        // it.
        Network.Instance.OrderVerify(Instance.CurrentOrderId, receipt, Network.OrderVerifyCallback);
        Debug.LogWarning("PurchaseManager, OrderVerify:" + Instance.CurrentOrderId + ":" + Instance.CurrentPrice);
        // The amount is CurrentPrice times 100; a price of 6 gives 600.
        Instance.PurchaseSuccess(DeviceManager.Instance.DeviceId,
                                 Instance.CurrentOrderId, _currentPrice * 100);
        AddOrder(Instance.CurrentOrderId, receipt);
        // Cleared only after AddOrder has stored it; CurrentPrice is not cleared and is still used
        // for the order event below.
        Instance.CurrentOrderId = string.Empty;

        #region 支付统计 order event 上报
        Network.Instance.ReportOrderEvent(CurrentPrice);
        #endregion
    }

    public void ProcessPurchaseFailed() {
        Debug.LogWarning("PurchaseManager, OnPurchaseFailed");
        Instance.CurrentOrderId = string.Empty;
    }

    /// <summary>
    /// 添加没有完成验证的订单
    /// </summary>
    /// <param name="orderId"></param>
    /// <param name="receipt"></param>
    public void AddOrder(string orderId, string receipt) {
        _unHandledOrders.Add(orderId, receipt);
        SaveUnHandledOrders();
    }

    /// <summary>
    /// 保存未完成验证的order
    /// </summary>
    public void SaveUnHandledOrders() {
        // Appends the whole dictionary to what is already stored. Example: stored "a,r1" and
        // dictionary {b: r2} give "a,r1," then "a,r1,b,r2,", and the last comma is cut, leaving
        // "a,r1,b,r2".
        string products = PlayerPrefs.GetString("UnHandledOrders", string.Empty);

        if (products != string.Empty) {
            products += ",";
        }

        foreach (KeyValuePair<string, string> pair in _unHandledOrders) {
            products += pair.Key;
            products += ",";
            products += pair.Value;
            products += ",";
        }
        products = products.Substring(0, products.Length - 1);
        PlayerPrefs.SetString("UnHandledOrders", products);
    }

    public void HideLodingProgress() {
        WindowManager.Instance.HideLoadingProgress();
    }

    /// <summary>
    /// 加载未完成的订单
    /// </summary>
    public void LoadUnHandledOrders() {
        string products = PlayerPrefs.GetString("UnHandledOrders", string.Empty);

        if (products == null || products == string.Empty) {
            return;
        }
        string[] productPairs = products.Split(',');
        // Items are read two at a time, the even index as order id and the odd one as receipt.
        for (int i = 0; i < productPairs.Length; i += 2) {
            _unHandledOrders.Add(productPairs[i], productPairs[i + 1]);
        }
    }
    //清空未完成订单
    public void ClearUnHandledOrders()
    {
        _unHandledOrders.Clear();
        PlayerPrefs.SetString("UnHandledOrders", string.Empty);
    }

    public void PurchaseWithProductId(string productId) {
    }
    //消耗品恢复
    public void RestoreProduct() {
    }


    //本地制定：下订单本地成功
    public void PurchaseSuccess(string deviceId,string orderId, int amount) {
        Debug.LogWarning("unity_PurchaseSuccess"+deviceId+":"+ orderId+":"+amount);
    }

    //本地制定：去除广告购买成功
    public void RemoveadSuccess() {
    }
}
