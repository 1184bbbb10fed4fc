/*
 * Returning WeChat login. After wrapper init, checkIsTokenExpire records the saved binding id as
 * _oldSocialId. It then either re-authorises, when the stored expiry has passed, or reuses the
 * stored token to fetch account info. The shared chain then logs in, and cbLoginDone hands the
 * result to snsLoingDone to reconcile local and server progress.
 */
using UnityEngine;
using WuZiLianZhu;
using NorvaLin;

public class WechatLogin : WechatFirstTimeLogin
{
    public WechatLogin(LoginSceneController controller)
        : base(controller)
    {
        
    }

    override public void Login()
    {
        WechatWrapper.Instance().Init(checkIsTokenExpire);
    }

    void checkIsTokenExpire()
    {
        string ticksString = WZLZDataManager.Instance().AccountData.GetSocialTokenTime();
        UserInfo userInfo = WZLZDataManager.Instance().AccountData.GetUserInfo();
        // Must be captured before the account-info step overwrites the social id, or snsLoingDone
        // cannot detect an account switch.
        _oldSocialId = userInfo.BindingId;

        if (isExpire(ticksString))
        {
            TTPLogger.Log("Wechat Token Expire, Need Re Authorzie ");
            Debug.Log("checkIsTokenExpire weiboAuth");
            wechatAuth();
        }
        else
        {
            TTPLogger.Log("Wechat Token Not Expire, Get User Info User By Stored Token ");
            WechatWrapper.Instance().Token = WZLZDataManager.Instance().AccountData.GetSocialToken();
            getWechatUserInfo();
            TTPLogger.Log("checkIsTokenExpire getWeiboUserInfo");
        }
    }    

    protected override void cbLoginDone(LoginToWZLZServerResult result)
    {
        snsLoingDone(result, SNSPlatform.Wechat);
    }

}
