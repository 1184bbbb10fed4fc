/*
 * Maps the game's product ids to Android channel payments through a scene singleton. Awake
 * registers the instance and builds a table of order details keyed by the game's product id.
 * BuyProduct remembers the product and the caller, then opens the plugin payment, whose success,
 * failure or cancel callback reports back to that caller with the remembered id. Success is also
 * recorded with Umeng analytics, and only one purchase can be pending because a second BuyProduct
 * overwrites the remembered id and caller.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;
using quicksdk;

public class AndroidIAP : MonoBehaviour {
    /// <summary>
    /// Set in Awake; Instance returns null until the component has awoken.
    /// </summary>
    public static AndroidIAP mInst;
    public static string kAndroidProductIDGemA = "com.pelririo.wzlz.Android.GemA";
    public static string kAndroidProductIDGemB = "com.pelririo.wzlz.Android.GemB";
    public static string kAndroidProductIDGemC = "com.pelririo.wzlz.Android.GemC";
    public static string kAndroidProductIDGemD = "com.pelririo.wzlz.Android.GemD";
    public static string kAndroidProductIDGiftBox = "com.pelririo.wzlz.Android.GiftBox";

    /// <summary>
    /// Keyed by the game's product ids from WZLZDefine, while each entry's goodsID holds the
    /// matching channel id.
    /// </summary>
    private Dictionary<string, OrderInfo> dicProductInfo;
    private Dictionary<string, int> dicYijieProductId;
    private wzlzIAPInterface _iapMgr;
    private string _productId;
    public static AndroidIAP Instance() { return mInst; }

    void Awake() {
        mInst = this;
        init();
    }

    private void init() {
        dicProductInfo = new Dictionary<string, OrderInfo>();
        OrderInfo infoGemA = new OrderInfo();
        infoGemA.goodsID = AndroidIAP.kAndroidProductIDGemA;
        infoGemA.goodsName = "小袋钻石";
        infoGemA.goodsDesc = "小袋钻石中包含60个钻石，再额外赠送2个钻石";
        infoGemA.quantifier = "个";
        infoGemA.extrasParams = "extparma";
        infoGemA.count = 1;
        // amount is the price divided by 100, so a price of 600 gives an amount of 6.0.
        infoGemA.amount = 600.0 / 100;
        infoGemA.price = 600;
        infoGemA.callbackUrl = "";
        infoGemA.cpOrderID = WZLZDefine.ProductIDGemA;
        dicProductInfo[WZLZDefine.ProductIDGemA] = infoGemA;

        OrderInfo infoGemB = new OrderInfo();
        infoGemB.goodsID = AndroidIAP.kAndroidProductIDGemB;
        infoGemB.goodsName = "中袋钻石";
        infoGemB.goodsDesc = "中袋钻石中包含300个钻石，再额外赠送20个钻石";
        infoGemB.quantifier = "个";
        infoGemB.extrasParams = "extparma";
        infoGemB.count = 1;
        infoGemB.amount = 3000.0 / 100;
        infoGemB.price = 3000;
        infoGemB.callbackUrl = "";
        infoGemB.cpOrderID = WZLZDefine.ProductIDGemB;
        dicProductInfo[WZLZDefine.ProductIDGemB] = infoGemB;

        OrderInfo infoGemC = new OrderInfo();
        infoGemC.goodsID = AndroidIAP.kAndroidProductIDGemC;
        infoGemC.goodsName = "大袋钻石";
        infoGemC.goodsDesc = "大袋钻石中包含1280个钻石，再额外赠送120个钻石";
        infoGemC.quantifier = "个";
        infoGemC.extrasParams = "extparma";
        infoGemC.count = 1;
        infoGemC.amount = 12800.0 /100;
        infoGemC.price = WZLZDefine.PayMoneyGem3;
        infoGemC.callbackUrl = "";
        infoGemC.cpOrderID = WZLZDefine.ProductIDGemC;
        dicProductInfo[WZLZDefine.ProductIDGemC] = infoGemC;

        OrderInfo infoGemD = new OrderInfo();
        infoGemD.goodsID = AndroidIAP.kAndroidProductIDGemD;
        infoGemD.goodsName = "超大袋钻石";
        infoGemD.goodsDesc = "超大钻石袋石中包含3280个钻石，再额外赠送420个钻石";
        infoGemD.quantifier = "个";
        infoGemD.extrasParams = "extparma";
        infoGemD.count = 1;
        infoGemD.amount = 32800.0 / 100; 
        infoGemD.price = WZLZDefine.PayMoneyGem4;
        infoGemD.callbackUrl = "";
        infoGemD.cpOrderID = WZLZDefine.ProductIDGemD;
        dicProductInfo[WZLZDefine.ProductIDGemD] = infoGemD;

        OrderInfo infoGiftBox = new OrderInfo();
        infoGiftBox.goodsID = AndroidIAP.kAndroidProductIDGiftBox;
        infoGiftBox.goodsName = "超值礼包";
        infoGiftBox.goodsDesc = "新手玩家大礼包：包含一套特制的游戏皮肤，4个时光机，5个道具芯片，5个中体力瓶和10个小体";
        infoGiftBox.quantifier = "个";
        infoGiftBox.extrasParams = "extparma";
        infoGiftBox.count = 1;
        infoGiftBox.amount = 600.0 / 100;
        infoGiftBox.price = WZLZDefine.PayMoney_GiftBox;
        infoGiftBox.callbackUrl = "";
        infoGiftBox.cpOrderID = WZLZDefine.ProductIDGiftBox;
        dicProductInfo[WZLZDefine.ProductIDGiftBox] = infoGiftBox;
    }

    public void BuyProduct(string productId, wzlzIAPInterface iapMgr) {
        _productId = productId;
        _iapMgr = iapMgr;
        // An id missing from the table throws KeyNotFoundException before any payment starts; the
        // five keys are the ones filled in init.
        OrderInfo info = dicProductInfo[productId];

        // price is cast to int for the plugin; the channel goods id, name and description come
        // from the table entry.
        AndroidChannelPluginManager.Instance().Pay(
            (int)info.price, info.goodsID, info.goodsName, info.goodsDesc, 
            new ACPCallbackString(SuccessBuy),
            new ACPCallbackString(FailBuy),
            new ACPCallbackString(CancleBuy));
    }

    public void SuccessBuy(string productId) {
        UnityEngine.Debug.Log("AndroidIAP::SuccessBuy() " + productId + " : " + _productId);
        // The plugin's id is checked against the five channel ids and an unknown one is logged,
        // but the flow continues and the purchase is reported for _productId saved by BuyProduct.
        string productIdTarget = string.Empty;
        if (productId == AndroidIAP.kAndroidProductIDGemA) {
            productIdTarget = WZLZDefine.ProductIDGemA;
        } else if (productId == AndroidIAP.kAndroidProductIDGemB) {
            productIdTarget = WZLZDefine.ProductIDGemB;
        } else if (productId == AndroidIAP.kAndroidProductIDGemC) {
            productIdTarget = WZLZDefine.ProductIDGemC;
        } else if (productId == AndroidIAP.kAndroidProductIDGemD) {
            productIdTarget = WZLZDefine.ProductIDGemD;
        } else if (productId == AndroidIAP.kAndroidProductIDGiftBox) {
            productIdTarget = WZLZDefine.ProductIDGiftBox;
        } else {
            UnityEngine.Debug.LogError("AndroidIAP::SuccessBuy() Error ID" + productId);
        }
        
        _iapMgr.SuccessBuy(_productId);

        // Looked up by the saved game id, so this relies on BuyProduct having run first for this
        // purchase.
        OrderInfo info = dicProductInfo[_productId];
        AndroidChannelType channelEnum = AndroidChannel.GetCurrentChannel();
        // The analytics channel number is the channel enum value plus 8, so an enum value of 2
        // gives 10.
        int channelID =  8 + (int)channelEnum;
        Umeng.GA.Pay(info.price / 100, channelID, info.price / 100);
    }
    public void FailBuy(string strMessage) {
        // Failure and cancel pass on the remembered game id; the plugin message goes along as the
        // second argument.
        _iapMgr.FailBuy(_productId, strMessage);
    }
    public void CancleBuy(string strMessage) {
        _iapMgr.CancleBuy(_productId, strMessage);
    }
}
