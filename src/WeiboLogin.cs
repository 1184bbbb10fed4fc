/*
 * Returning Weibo login. After wrapper init, checkIsTokenExpire records the saved binding id as
 * _oldSocialId and logs the stored expiry. It then either re-authorises, when that time has
 * passed, or reuses the stored token to fetch account info and friends. The shared chain then logs
 * in, and cbLoginDone passes the result to snsLoingDone to reconcile local and server progress.
 */
using UnityEngine;
using WuZiLianZhu;
using NorvaLin;

public class WeiboLogin : WeiboFirstTimeLogin
{
    public WeiboLogin(LoginSceneController controller)
        : base(controller)
    {
        
    }

    override public void Login()
    {
        WeiboWrapper.Instance().Init(checkIsTokenExpire);
    }

    void checkIsTokenExpire()
    {
        string ticksString = WZLZDataManager.Instance().AccountData.GetSocialTokenTime();
        UserInfo userInfo = WZLZDataManager.Instance().AccountData.GetUserInfo();
        // Must be captured before the account-info step overwrites the social id, or snsLoingDone
        // cannot detect an account switch.
        _oldSocialId = userInfo.BindingId;

        TTPLogger.Log("checkIsTokenExpire: " + ticksString);

        if (isExpire(ticksString))
        {
            TTPLogger.Log("Weibo Token Expire, Need Re Authorzie ");
            Debug.Log("checkIsTokenExpire weiboAuth");
            weiboAuth();  
        }
        else
        {
            TTPLogger.Log("Weibo Token Not Expire, Get User Info User By Stored Token ");
            WeiboWrapper.Instance().Token = WZLZDataManager.Instance().AccountData.GetSocialToken();
            getWeiboUserInfo();
            TTPLogger.Log("checkIsTokenExpire getWeiboUserInfo");
        }        
    }

    protected override void cbLoginDone(LoginToWZLZServerResult result)
    {
        snsLoingDone(result, SNSPlatform.SinaWeibo);
    }
}
