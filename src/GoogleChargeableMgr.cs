using System.Collections.Generic;
using UnityEngine;
using WuZiLianZhu;


public class GoogleChargeableMgr : MonoBehaviour
{
    public static GoogleChargeableMgr mInst = null;

    public static GoogleChargeableMgr sharedManager()
    {
        return mInst;
    }

    #region  android传值过来，获取不到Key所以加了个成员变量
    private string _GemA_PayID = "android.test.purchased";
    private string _GemB_PayID = "android.test.canceled";
    private string _GemC_PayID = "android.test.refunded";
    private string _GemD_PayID = "android.test.item_unavailable";
    #endregion

    private Dictionary<string, string> payIdDic = new Dictionary<string, string>();


    public GameObject dialogParent;

    private WZLZDataManager _gdMng;
    private ChargeableManager _chargeableMgr;
    private bool _connectGoogleBilling;


    private IndepedentBuyGemDialog _dialogChargeableCom;

    void Awake()
    {
        GoogleChargeableMgr.mInst = this;
        Init(null);
    }

    public void Init(ChargeableManager chargeableMgr)
    {
        this._gdMng = WZLZDataManager.Instance();
        this._connectGoogleBilling = false;
        this.initPayID();
    }

    private void initPayID()
    {
        this.payIdDic.Add("PayTypeA", _GemA_PayID);
        this.payIdDic.Add("PayTypeB", _GemB_PayID);
        this.payIdDic.Add("PayTypeC", _GemC_PayID);
        this.payIdDic.Add("PayTypeD", _GemD_PayID);
    }

    private string getPayKey(string payID)
    {
        foreach (KeyValuePair<string, string> item in this.payIdDic)
        {
            if (item.Value == payID)
            {
                return item.Key;
            }
        }
        return null;
    }

    public void ShowDialogChargeable()
    {
    }

    public void CloseChargeableWindow()
    {
        this._dialogChargeableCom.btnCloseClick(null);
        this.ClearGoogleBilling();
    }

    /// <summary>
    /// 初始化谷歌计费,该方法需要等待一段时间才能执行
    /// </summary>
    public void InitGooglePlayBilling()
    {
        Debug.LogWarning("屏蔽Google充值接口");
    }

    //通知billing初始化成功
    public void InitGoogeBillingSucessCB(string isSucess)
    {
        Debug.Log("Billing初始化完成");
        this._connectGoogleBilling = true;

        GameObject alert = WZLZSpriteFactory.sharedPrefabManager().CreateDialogAlert(this.dialogParent);
        DialogAlert dialogAlert = alert.GetComponent<DialogAlert>();
        dialogAlert.Show("Billing初始化完成", "Billing初始化完成", null, null, false, 1.3f);
    }

    public void ClearGoogleBilling()
    {
        Debug.LogWarning("ClearGoogleBilling");
#if UNITY_EDITOR
        return;
#endif
        AndroidJavaClass unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("ClearBillingHelper");
    }

    public void ActiveBilling(GameObject parent)
    {
        Debug.LogError("ActiveBilling return");
    }

    public void PayToAndroid(string buykey)
    {
        string payID;
        this.payIdDic.TryGetValue(buykey, out payID);
        if (string.IsNullOrEmpty(payID))
        {
            Debug.LogError("未找到payID");

            GameObject alert = WZLZSpriteFactory.sharedPrefabManager().CreateDialogAlert(this.dialogParent);
            DialogAlert dialogAlert = alert.GetComponent<DialogAlert>();
            dialogAlert.Show("未找到payID", "未找到payID", null, null, false, 1.3f);
            return;
        }
        // 调用Android
        AndroidJavaClass unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("Pay", payID);
    }

    public void PaySucess(string payID)
    {
        uint gemcount = 0;
        if (this.getPayKey(payID) == "PayTypeA")
        {
            gemcount = WZLZDefine.ChargeGem1;

            _gdMng.AddGem(gemcount);
        }
        else if (this.getPayKey(payID) == "PayTypeB")
        {
            gemcount = WZLZDefine.ChargeGem2;
            _gdMng.AddGem(gemcount);
        }
        else if (this.getPayKey(payID) == "PayTypeC")
        {
            gemcount = WZLZDefine.ChargeGem3;
            _gdMng.AddGem(gemcount);
        }
        else if (this.getPayKey(payID) == "PayTypeD")
        {
            gemcount = WZLZDefine.ChargeGem4;
            _gdMng.AddGem(gemcount);
        }
        if (gemcount > 0)
        {
            GameObject goDialogComplete = WZLZSpriteFactory.sharedPrefabManager().CreateDialogRewardPanel(this.dialogParent);
            DialogRewardPanel dialogRewardPanelCom = goDialogComplete.GetComponent<DialogRewardPanel>();
            List<WZLZRewardItemData> rewards = new List<WZLZRewardItemData>();
            WZLZRewardItemData reward = new WZLZRewardItemData();
            reward._type = WZLZGameItemType.Gem;
            reward._count = (int)gemcount;
            rewards.Add(reward);

            string localText_196 = LocalTextManager.SharedTextManager().GetText(196);
            dialogRewardPanelCom.Show(rewards, null, localText_196);
        }
    }


    public void OnPayFaildrFromAndroid(string message)
    {
        Debug.LogError("充值失败：" + message);
        GameObject alert = WZLZSpriteFactory.sharedPrefabManager().CreateDialogAlert(this.dialogParent);
        DialogAlert dialogAlert = alert.GetComponent<DialogAlert>();
        dialogAlert.Show("充值失败", message, null, null, false, 1.3f);
    }


}
