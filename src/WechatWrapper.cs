// The WeChat sign-in service is not rebuilt: this wrapper answers through its editor path alone, the
// editor's answer being this device's account (its id and name, no picture), as the channel plug-in's
// stand-in answers.
using UnityEngine;
using NorvaLin;
using WuZiLianZhu;

public class WechatWrapper : MonoBehaviour, ISocailNetwork
{
    /// <summary>
    /// Set in Awake; Instance() returns null until this component has woken.
    /// </summary>
    public static WechatWrapper mInst = null;

    [HideInInspector]
    public string Token = string.Empty;

    public string AndroidWeChatAppId = "YOUR_WECHAT_APP_ID";
    public string AndroidWeChatAppSecret = "YOUR_WECHAT_APP_SECRET";

    public static WechatWrapper Instance()
    {
        return mInst;
    }

    void Awake()
    {
        mInst = this;
    }

    public void Init(WuZiLianZhu.SNSInitDone cb)
    {
        // The editor has no SDK to set up.
        if (cb != null)
        {
            // Calls the callback synchronously inside Init whenever one is given.
            cb();
        }
    }

    private void setAndroidWeChatKey()
    {
   
    }

    public bool IsWechatInstalled()
    {
        return false;
    }

    private WuZiLianZhu.SNSDelegate<WuZiLianZhu.ISNSResult> _cbLoginDone;
    /// <summary>
    /// The callback is stored and then called before Login returns, always with a successful
    /// result.
    /// </summary>
    public void Login(WuZiLianZhu.SNSDelegate<WuZiLianZhu.ISNSResult> cb)
    {
        _cbLoginDone = cb;
        loginInEditor();
    }

    void loginInEditor()
    {
        if (_cbLoginDone != null)
        {
            WechatResultBase result = new WechatResultBase();
            result.IsSuccess = true;
            result.Token = "EditorTestTokenForWeibo";
            result.ExpireTime = getEditorExpriteTime();
            _cbLoginDone(result);
        }
    }

    /// <summary>
    /// Returns the Unix epoch's tick count moved forward by a fixed number of seconds, so every
    /// call gives the same value.
    /// </summary>
    long getEditorExpriteTime()
    {
        System.DateTime OriTime = new System.DateTime(1970, 1, 1);
        return OriTime.AddSeconds(1499281199).Ticks;
    }

    public  class WechatAccountInfoResult:WechatResultBase, WuZiLianZhu.ISNSAccountInfo
    {
        public string Id{get;set;}
        public string Name{get;set;}
        public string AvatarUrl { get; set; }

    }

    private WuZiLianZhu.SNSDelegate<WuZiLianZhu.ISNSAccountInfo> _cbGetAccountInfoDone;
    public void AccountInfo(WuZiLianZhu.SNSDelegate<WuZiLianZhu.ISNSAccountInfo> cb)
    {
        _cbGetAccountInfoDone = cb;
        // Invoke calls delayGetUserInfo by name 0.3 seconds later on this component. A second
        // request within that time replaces the stored callback, so both scheduled calls answer
        // the newer one.
        Invoke("delayGetUserInfo", 0.3f);
    }

    void delayGetUserInfo()
    {
        getUserInfoInEditor();
    }

    void getUserInfoInEditor()
    {
        if (_cbGetAccountInfoDone != null)
        {
            // Every answer reports success, and the id and name come from SystemInfo.
            WechatAccountInfoResult result = new WechatAccountInfoResult();
            result.IsSuccess = true;
            result.Id = SystemInfo.deviceUniqueIdentifier;
            result.Name = SystemInfo.deviceName;
            result.AvatarUrl = string.Empty;
            _cbGetAccountInfoDone(result);
        }
    }

    public void FriendList(WuZiLianZhu.SNSDelegate<WuZiLianZhu.ISNSFriends> cb)
    {
    }
}
